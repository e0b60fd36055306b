/*
 * Queries a web API for an ID number and turns the JSON reply into an object array. A success flag
 * is followed by seven text fields, while a failure carries a false flag and, when the API gave
 * one, its reason. GetBirthDate reads the birth date from that array and falls back to a fixed
 * date on any failure.
 */
using Newtonsoft.Json.Linq;

using System;
using System.IO;
using System.Net;

namespace Library.Common
{
    public class IDCard
    {
        /// <summary>
        /// Returns one of three shapes: {true, Name, Sex, ID, Address, Born, Unit, Time}; {false,
        /// reason} when the API status is not "200"; or {false} alone after any exception. Callers
        /// must check element 0 before indexing further.
        /// </summary>
        private static object[] GetRsp(string id)
        {
            try
            {
                // ServicePointManager settings are process-wide, so these lines also change every
                // later request made by the application.
                ServicePointManager.Expect100Continue = true;
                // Assigning rather than OR-ing leaves TLS 1.2 as the only allowed protocol.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                // The URL is the BKStrings prefix, then the id exactly as passed, then a fixed
                // suffix.
                WebRequest req = WebRequest.Create(new Uri(BKStrings.身份证API前缀 + id + StringLookup.cdw(-2064172329)));
                req.Credentials = CredentialCache.DefaultCredentials;
                // Thirty seconds; a timeout surfaces as a WebException and produces the {false}
                // result.
                req.Timeout = 30000;
                JObject Rjson;
                // The response is closed once read, so its connection is free for the next lookup.
                using (WebResponse rsp = req.GetResponse())
                using (StreamReader sr = new StreamReader(rsp.GetResponseStream()))
                {
                    Rjson = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(sr.ReadToEnd());
                }
                // The status is compared as text. A reply lacking the data object or status key
                // throws NullReferenceException, which also ends in {false}.
                if (Rjson[BKStrings.返回.Data][BKStrings.返回.状态].ToString() == "200")
                {
                    string Name = Rjson[BKStrings.返回.Data][BKStrings.身份证接口.姓名].ToString(),
                           Sex = Rjson[BKStrings.返回.Data][BKStrings.身份证接口.性别].ToString(),
                           ID = Rjson[BKStrings.返回.Data][BKStrings.身份证接口.身份证号].ToString(),
                           Address = Rjson[BKStrings.返回.Data][BKStrings.身份证接口.地址].ToString(),
                           Born = Rjson[BKStrings.返回.Data][BKStrings.身份证接口.出生日期].ToString(),
                           Unit = Rjson[BKStrings.返回.Data][BKStrings.身份证接口.作证机关].ToString(),
                           Time = Rjson[BKStrings.返回.Data][BKStrings.身份证接口.有效日期].ToString();
                    return new object[] { true, Name, Sex, ID, Address, Born, Unit, Time };
                }
                else
                {
                    return new object[] { false, Rjson[BKStrings.返回.Data][BKStrings.返回.原因].ToString() };
                }
            }
            catch (Exception Ex)
            {
                // Uses the default ShowErr, so a failed lookup may also show an error toast.
                Log.Err(Ex);
                return new object[] { false };
            }
        }

        public static string GetBirthDate(string id)
        {
            var Rsp = GetRsp(id);
            // Element 0 is always a boxed bool in every shape GetRsp returns, so this unboxing is
            // valid.
            if ((bool)Rsp[0])
            {
                // Index 5 is Born in the success layout.
                return Rsp[5].ToString();
            }
            else
            {
                // Returned for an API refusal and for an exception alike, so callers cannot tell a
                // genuine 1970-01-01 from a failure.
                return "1970-01-01";
            }
        }
    }
}
