/*
 * Holds the details of a successful Adjust session: ad id, message, timestamp and the server's
 * JSON response. It can be filled either from a string map or from one JSON string. Both
 * constructors read the same keys through AdjustUtils and fill a new dictionary from the nested
 * response object with WriteJsonResponseDictionary. JsonResponse remains null unless an object
 * response is present. BuildJsonResponseFromString may replace it later, and GetJsonResponse
 * serializes it back to compact text.
 */
using UnityEngine;
using System.Collections.Generic;

namespace com.adjust.sdk
{
    public class AdjustSessionSuccess
    {
        public string Adid { get; set; }
        public string Message { get; set; }
        public string Timestamp { get; set; }
        public Dictionary<string, object> JsonResponse { get; set; }

        public AdjustSessionSuccess() { }

        /// <summary>
        /// A null map returns at once, leaving Adid, Message, Timestamp and JsonResponse all null.
        /// </summary>
        public AdjustSessionSuccess(Dictionary<string, string> sessionSuccessDataMap)
        {
            if (sessionSuccessDataMap == null)
            {
                return;
            }

            this.Adid = AdjustUtils.TryGetValue(sessionSuccessDataMap, AdjustUtils.KeyAdid);
            this.Message = AdjustUtils.TryGetValue(sessionSuccessDataMap, AdjustUtils.KeyMessage);
            this.Timestamp = AdjustUtils.TryGetValue(sessionSuccessDataMap, AdjustUtils.KeyTimestamp);

            // The nested response is stored as JSON text inside the map and is parsed separately.
            // JsonResponse is set only when the result is a non-null object node.
            var jsonNodeReponse = JSON.Parse(AdjustUtils.TryGetValue(sessionSuccessDataMap, AdjustUtils.KeyJsonResponse));

            if (jsonNodeReponse != null)
            {
                if (jsonNodeReponse.AsObject != null)
                {
                    this.JsonResponse = new Dictionary<string, object>();
                    AdjustUtils.WriteJsonResponseDictionary(jsonNodeReponse.AsObject, this.JsonResponse);
                }
            }
        }

        /// <summary>
        /// Reads the same fields from one JSON document. If parsing yields null, every property
        /// stays null.
        /// </summary>
        public AdjustSessionSuccess(string jsonString)
        {
            var jsonNode = JSON.Parse(jsonString);
            if (jsonNode == null)
            {
                return;
            }
            this.Adid = AdjustUtils.GetJsonString(jsonNode, AdjustUtils.KeyAdid);
            this.Message = AdjustUtils.GetJsonString(jsonNode, AdjustUtils.KeyMessage);
            this.Timestamp = AdjustUtils.GetJsonString(jsonNode, AdjustUtils.KeyTimestamp);

            // The early returns below leave JsonResponse null when the response key is missing or
            // does not hold an object.
            var jsonNodeReponse = jsonNode[AdjustUtils.KeyJsonResponse];
            if (jsonNodeReponse == null)
            {
                return;
            }

            if (jsonNodeReponse.AsObject == null)
            {
                return;
            }

            this.JsonResponse = new Dictionary<string, object>();
            AdjustUtils.WriteJsonResponseDictionary(jsonNodeReponse.AsObject, this.JsonResponse);
        }

        /// <summary>
        /// Discards any earlier JsonResponse and rebuilds it from the given text. A null parse
        /// keeps the previous dictionary.
        /// </summary>
        public void BuildJsonResponseFromString(string jsonResponseString)
        {
            var jsonNodeReponse = JSON.Parse(jsonResponseString);

            if (jsonNodeReponse == null)
            {
                return;
            }

            this.JsonResponse = new Dictionary<string, object>();
            AdjustUtils.WriteJsonResponseDictionary(jsonNodeReponse.AsObject, this.JsonResponse);
        }

        /// <summary>
        /// Converts the current JsonResponse dictionary back to compact JSON text via AdjustUtils.
        /// </summary>
        public string GetJsonResponse()
        {
            return AdjustUtils.GetJsonResponseCompact(this.JsonResponse);
        }
    }
}
