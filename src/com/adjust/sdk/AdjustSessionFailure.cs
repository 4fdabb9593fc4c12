/*
 * Holds the details of a failed Adjust session: ad id, message, timestamp, whether a retry will
 * follow, and the server's JSON response. It can be filled either from a string map or from one
 * JSON string. Both constructors read the same keys through AdjustUtils and fill a new dictionary
 * from the nested response object with WriteJsonResponseDictionary. JsonResponse stays null unless
 * an object response is found. BuildJsonResponseFromString can later replace that dictionary, and
 * GetJsonResponse turns it back into compact text through AdjustUtils.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace com.adjust.sdk
{
    public class AdjustSessionFailure
    {
        public string Adid { get; set; }
        public string Message { get; set; }
        public string Timestamp { get; set; }
        public bool WillRetry { get; set; }
        public Dictionary<string, object> JsonResponse { get; set; }

        public AdjustSessionFailure() { }

        /// <summary>
        /// A null map returns at once, leaving every property at its default: null strings,
        /// WillRetry false and JsonResponse null.
        /// </summary>
        public AdjustSessionFailure(Dictionary<string, string> sessionFailureDataMap)
        {
            if (sessionFailureDataMap == null)
            {
                return;
            }

            this.Adid = AdjustUtils.TryGetValue(sessionFailureDataMap, AdjustUtils.KeyAdid);
            this.Message = AdjustUtils.TryGetValue(sessionFailureDataMap, AdjustUtils.KeyMessage);
            this.Timestamp = AdjustUtils.TryGetValue(sessionFailureDataMap, AdjustUtils.KeyTimestamp);

            bool bWillRetry;
            // bool.TryParse ignores case, so "True" or "false" parse. Any other text, such as
            // "yes", fails and WillRetry keeps its default of false.
            if (bool.TryParse(AdjustUtils.TryGetValue(sessionFailureDataMap, AdjustUtils.KeyWillRetry), out bWillRetry))
            {
                this.WillRetry = bWillRetry;
            }

            // The response entry is itself JSON text inside the map, so it is parsed separately
            // here. JsonResponse is created only when the parsed node is a non-null object.
            var jsonNodeReponse = JSON.Parse(AdjustUtils.TryGetValue(sessionFailureDataMap, AdjustUtils.KeyJsonResponse));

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
        /// Reads the same keys from a single JSON document. If parsing yields null, all properties
        /// stay at their defaults.
        /// </summary>
        public AdjustSessionFailure(string jsonString)
        {
            var jsonNode = JSON.Parse(jsonString);
            if (jsonNode == null)
            {
                return;
            }
            this.Adid = AdjustUtils.GetJsonString(jsonNode, AdjustUtils.KeyAdid);
            this.Message = AdjustUtils.GetJsonString(jsonNode, AdjustUtils.KeyMessage);
            this.Timestamp = AdjustUtils.GetJsonString(jsonNode, AdjustUtils.KeyTimestamp);
            // Convert.ToBoolean accepts "true" or "false" in any case and maps null to false.
            // Unlike the map constructor, it throws FormatException for any other text.
            this.WillRetry = Convert.ToBoolean(AdjustUtils.GetJsonString(jsonNode, AdjustUtils.KeyWillRetry));

            // Each early return below leaves JsonResponse null when the response key is absent or
            // is not an object.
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
        /// Replaces any existing JsonResponse with a fresh dictionary built from the given text. If
        /// parsing yields null, the old value is kept.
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

        public string GetJsonResponse()
        {
            return AdjustUtils.GetJsonResponseCompact(this.JsonResponse);
        }
    }
}
