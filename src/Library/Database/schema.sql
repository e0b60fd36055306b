-- Tables that Library.Common.NetWork reads (MariaDB).
CREATE TABLE IF NOT EXISTS zz_city (
  id INT AUTO_INCREMENT PRIMARY KEY,
  city VARCHAR(100) NOT NULL
) DEFAULT CHARSET = utf8mb4;

CREATE TABLE IF NOT EXISTS ziti_copyright (
  ziti VARCHAR(100) PRIMARY KEY,
  content TEXT NOT NULL
) DEFAULT CHARSET = utf8mb4;

-- svg: a JSON object
CREATE TABLE IF NOT EXISTS word_svg (
  word VARCHAR(16) PRIMARY KEY,
  svg LONGTEXT NOT NULL
) DEFAULT CHARSET = utf8mb4;

-- pinyin: a JSON array of readings
CREATE TABLE IF NOT EXISTS bk_words (
  text VARCHAR(100) PRIMARY KEY,
  pinyin VARCHAR(255) NOT NULL
) DEFAULT CHARSET = utf8mb4;

-- dcxml: the character's dictionary entry as XML
CREATE TABLE IF NOT EXISTS word2 (
  `Char` VARCHAR(16) PRIMARY KEY,
  dcxml LONGTEXT NOT NULL
) DEFAULT CHARSET = utf8mb4;
