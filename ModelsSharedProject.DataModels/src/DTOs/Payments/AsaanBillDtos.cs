/*
 * Defines the request and response shapes for a bill-payment service API, grouped under nested
 * Responses and Requests classes. Every property carries both a Newtonsoft.Json and a
 * System.Text.Json attribute, so either serializer reads and writes the same camelCase keys. One
 * payment record type, PaymentData, serves both as the body of the post reply and as each entry of
 * a list page. Responses give amounts as numbers and dates as strings, whereas requests send every
 * field as a string, and no date string is parsed here.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace ModelsSharedProject.DataModels.DTOs.Payments
{
    public class AsaanBillDtos
    {
        public class Responses
        {
            /// <summary>
            /// Reply to creating a payment: a response code and message plus the created record in
            /// Data.
            /// </summary>
            public class PaymentPostResponse
            {
                [JsonProperty("responseCode")]
                [JsonPropertyName("responseCode")]
                public int ResponseCode { get; set; }

                [JsonProperty("responseMessage")]
                [JsonPropertyName("responseMessage")]
                public string ResponseMessage { get; set; }

                [JsonProperty("data")]
                [JsonPropertyName("data")]
                public PaymentData Data { get; set; }
            }

            /// <summary>
            /// One payment record; DueDate, CreatedAt and UpdatedAt stay raw strings, and
            /// AmountAfterDueDate is a separate figure kept beside Amount.
            /// </summary>
            public class PaymentData
            {
                [JsonProperty("id")]
                [JsonPropertyName("id")]
                public int Id { get; set; }

                [JsonProperty("amount")]
                [JsonPropertyName("amount")]
                public double Amount { get; set; }

                [JsonProperty("amountAfterDueDate")]
                [JsonPropertyName("amountAfterDueDate")]
                public double AmountAfterDueDate { get; set; }

                [JsonProperty("identifier")]
                [JsonPropertyName("identifier")]
                public string Identifier { get; set; }

                [JsonProperty("title")]
                [JsonPropertyName("title")]
                public string Title { get; set; }

                [JsonProperty("dueDate")]
                [JsonPropertyName("dueDate")]
                public string DueDate { get; set; }

                [JsonProperty("period")]
                [JsonPropertyName("period")]
                public string Period { get; set; }

                [JsonProperty("identifierDescription")]
                [JsonPropertyName("identifierDescription")]
                public string IdentifierDescription { get; set; }

                [JsonProperty("billedToName")]
                [JsonPropertyName("billedToName")]
                public string BilledToName { get; set; }

                [JsonProperty("billedToAddress")]
                [JsonPropertyName("billedToAddress")]
                public string BilledToAddress { get; set; }

                [JsonProperty("billedToContact")]
                [JsonPropertyName("billedToContact")]
                public string BilledToContact { get; set; }

                [JsonProperty("psid")]
                [JsonPropertyName("psid")]
                public string Psid { get; set; }

                [JsonProperty("status")]
                [JsonPropertyName("status")]
                public string Status { get; set; }

                [JsonProperty("createdAt")]
                [JsonPropertyName("createdAt")]
                public string CreatedAt { get; set; }

                [JsonProperty("updatedAt")]
                [JsonPropertyName("updatedAt")]
                public string UpdatedAt { get; set; }

                /// <summary>
                /// Starts as an empty list, so a response without paymentDetails leaves it empty
                /// rather than null; its items stay untyped objects.
                /// </summary>
                [JsonProperty("paymentDetails")]
                [JsonPropertyName("paymentDetails")]
                public List<object> PaymentDetails { get; set; } = new List<object>();
            }

            /// <summary>
            /// Reply to listing payments; Data may arrive as an object or as an array, and the
            /// Newtonsoft converter on Data maps either shape to one PaymentListData.
            /// </summary>
            public class PaymentListResponse
            {
                [JsonProperty("responseCode")]
                [JsonPropertyName("responseCode")]
                public int ResponseCode { get; set; }

                [JsonProperty("responseMessage")]
                [JsonPropertyName("responseMessage")]
                public string ResponseMessage { get; set; }

                /// <summary>
                /// Only Newtonsoft.Json honours this converter attribute; System.Text.Json ignores
                /// it and reads data without the array handling.
                /// </summary>
                [JsonProperty("data")]
                [JsonPropertyName("data")]
                [Newtonsoft.Json.JsonConverter(typeof(PaymentListDataNewtonsoftConverter))]
                public PaymentListData Data { get; set; }
            }

            /// <summary>
            /// One page of payments with its paging counters; the converter fills these counters
            /// itself when data arrives as a bare array.
            /// </summary>
            public class PaymentListData
            {
                [JsonProperty("pageNo")]
                [JsonPropertyName("pageNo")]
                public int PageNo { get; set; }

                [JsonProperty("pageSize")]
                [JsonPropertyName("pageSize")]
                public int PageSize { get; set; }

                [JsonProperty("totalElements")]
                [JsonPropertyName("totalElements")]
                public int TotalElements { get; set; }

                [JsonProperty("totalPages")]
                [JsonPropertyName("totalPages")]
                public int TotalPages { get; set; }

                [JsonProperty("isFirst")]
                [JsonPropertyName("isFirst")]
                public bool IsFirst { get; set; }

                [JsonProperty("isLast")]
                [JsonPropertyName("isLast")]
                public bool IsLast { get; set; }

                /// <summary>
                /// Initialized empty, so a page with no content key still yields an empty list.
                /// </summary>
                [JsonProperty("content")]
                [JsonPropertyName("content")]
                public List<PaymentData> Content { get; set; } = new List<PaymentData>();
            }
        }

        public class Requests
        {
            /// <summary>
            /// Request body that wraps the payment fields under a payment key.
            /// </summary>
            public class PaymentRequest
            {
                [JsonProperty("payment")]
                [JsonPropertyName("payment")]
                public PaymentInfo Payment { get; set; }
            }

            public class PaymentInfo
            {
                [JsonProperty("title")]
                [JsonPropertyName("title")]
                public string Title { get; set; }

                [JsonProperty("identifier")]
                [JsonPropertyName("identifier")]
                public string Identifier { get; set; }

                /// <summary>
                /// Amount and AmountAfterDueDate are strings here, unlike the double values in
                /// PaymentData, so numbers must be formatted as text before they are set.
                /// </summary>
                [JsonProperty("amount")]
                [JsonPropertyName("amount")]
                public string Amount { get; set; }

                [JsonProperty("dueDate")]
                [JsonPropertyName("dueDate")]
                public string DueDate { get; set; }

                [JsonProperty("amountAfterDueDate")]
                [JsonPropertyName("amountAfterDueDate")]
                public string AmountAfterDueDate { get; set; }
            }
        }
    }
}
