/*
 * Newtonsoft.Json converter that accepts the data member of a payment list reply in more than one
 * shape and returns a PaymentListData, or throws.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace ModelsSharedProject.DataModels.DTOs.Payments
{
    public class PaymentListDataNewtonsoftConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(AsaanBillDtos.Responses.PaymentListData);
        }

        /// <summary>
        /// Loads the whole token, then picks by its shape. An empty array gives a default page with
        /// zero counters and an empty Content list, an object deserializes normally, and a
        /// non-empty array becomes a single page. With three records, for example, PageSize and
        /// TotalElements are 3, TotalPages is 1, PageNo is 0, and IsFirst and IsLast are true. Any
        /// other token type throws JsonSerializationException.
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            JToken token = JToken.Load(reader);

            // Check if it's an empty array
            if (token.Type == JTokenType.Array && !token.HasValues)
            {
                return new AsaanBillDtos.Responses.PaymentListData();
            }

            // Check if it's a proper object
            if (token.Type == JTokenType.Object)
            {
                return token.ToObject<AsaanBillDtos.Responses.PaymentListData>(serializer);
            }

            // Handle unexpected array type
            if (token.Type == JTokenType.Array)
            {
                var content = token.ToObject<System.Collections.Generic.List<AsaanBillDtos.Responses.PaymentData>>(serializer);
                return new AsaanBillDtos.Responses.PaymentListData
                {
                    PageNo = 0,
                    PageSize = content.Count,
                    TotalElements = content.Count,
                    TotalPages = 1,
                    IsFirst = true,
                    IsLast = true,
                    Content = content
                };
            }

            throw new JsonSerializationException("Unexpected token type for PaymentListData");
        }

        /// <summary>
        /// Writes the value through the supplied serializer, so it comes out in its object shape
        /// rather than as an array.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            serializer.Serialize(writer, value);
        }
    }
}
