/*
 * Defines Newtonsoft.Json shapes for outgoing WhatsApp messages. A template has a language and
 * components, and each component holds typed parameters. Three message kinds set their own type
 * string in their constructors. Each kind overrides GetInformationAboutBody to give a plain-text
 * summary of its content, and the base version returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace ModelsSharedProject.DataModels.Custom.Concrete.WhatsApp
{
    public class Template
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("language")]
        public WhatsAppLanguage Language { get; set; } = new WhatsAppLanguage();

        [JsonProperty("components")]
        public List<Component> Components { get; set; } = new List<Component>();

    }
    public class WhatsAppLanguage
    {
        [JsonProperty("code")]
        public string Code { get; set; } = "en";
    }

    public class Component
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("parameters")]
        public List<Parameter> Parameters { get; set; } = new List<Parameter>();
    }

    public class Parameter
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        /// <summary>
        /// NullValueHandling.Ignore leaves out image or text when it is null, so a text parameter
        /// is written without an image key, and the other way round.
        /// </summary>
        [JsonProperty("image", NullValueHandling = NullValueHandling.Ignore)]
        public ImageParameter Image { get; set; }

        [JsonProperty("text", NullValueHandling = NullValueHandling.Ignore)]
        public string Text { get; set; }
    }

    public class ImageParameter
    {
        [JsonProperty("link")]
        public string Link { get; set; }
    }
    public abstract class WhatsAppMessageBase
    {
        [JsonProperty("to")]
        public string To { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }


        /// <summary>
        /// Every message is written with messaging_product "whatsapp" unless this value is
        /// reassigned.
        /// </summary>
        [JsonProperty("messaging_product")]
        public string MessagingProduct { get; set; } = "whatsapp";

        /// <summary>
        /// Gives a text summary of the message body for callers. Kinds that do not override it
        /// report null.
        /// </summary>
        public virtual string GetInformationAboutBody()
        {
            return null;
        }
    }
    public class WhatsAppTemplateMessage : WhatsAppMessageBase
    {
        [JsonProperty("template")]
        public Template Template { get; set; }

        public WhatsAppTemplateMessage()
        {
            this.Type = "template";
        }
        public override string GetInformationAboutBody()
        {
            string separator = "\n";
            // Joins, one per line, the text-type parameters of every component whose type is
            // "body", skipping other parameter types. For example, one body component with text
            // parameters "x" and "5" gives "x\n5". A null template or null component list gives an
            // empty string.
            return string.Join(separator, Template?.Components?.Where(c => c.Type == "body")
                .Select(b => string.Join("\n", b?.Parameters?.Where(p => p?.Type == "text")
                .Select(p => p?.Text) ?? Enumerable.Empty<string>())) ?? Enumerable.Empty<string>());
        }
    }

    public class WhatsAppTextMessage : WhatsAppMessageBase
    {
        [JsonProperty("text")]
        public TextContent Text { get; set; }


        [JsonProperty("recipient_type")]
        public string RecipientType { get; set; } = "individual";

        public WhatsAppTextMessage()
        {
            Type = "text";
        }

        public override string GetInformationAboutBody()
        {
            return Text?.Body;
        }

        public class TextContent
        {
            [JsonProperty("body")]
            public string Body { get; set; }
        }
    }
    public class WhatsAppImageMessage : WhatsAppMessageBase
    {
        [JsonProperty("image")]
        public WhatsAppImage Image { get; set; }

        public WhatsAppImageMessage()
        {
            this.Type = "image";
        }

        public override string GetInformationAboutBody()
        {
            return Image.Caption;
        }

        public class WhatsAppImage
        {
            [JsonProperty("link")]
            public string Link { get; set; }

            [JsonProperty("caption")]
            public string Caption { get; set; }
        }
    }
}
