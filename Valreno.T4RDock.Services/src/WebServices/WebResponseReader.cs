using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;

namespace Valreno.T4RDock.Services.WebServices;

public class WebResponseReader
{
    /// <summary>
    /// The "message" of a vendor API answer, or null where it holds none.
    /// </summary>
    public string ReadResponseMessage(string json)
    {
        try
        {
            // Only a top-level JSON object with a "message" key yields text. Arrays and other
            // values give null. Null or malformed JSON throws an ArgumentException, which gives
            // null too.
            return new JavaScriptSerializer().DeserializeObject(json) is Dictionary<string, object> answer
                && answer.TryGetValue("message", out object message)
                ? message?.ToString()
                : null;
        }
        catch (ArgumentException)
        {
            return null;
        }
    }
}
