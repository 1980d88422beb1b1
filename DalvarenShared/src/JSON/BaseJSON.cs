using Dalvaren.Shared;
using Newtonsoft.Json;
using System.Linq;
using System.Text;

namespace Dalvaren.Shared.JSON
{
    public class BaseJSON
    {
        /// <summary>
        /// Control if data returned is javascript encoded to prevent breaking client-side scripting with illegal characters
        /// </summary>
        public string ToJSONString(bool jsEncode = true)
        {
            var jsonSettings = new JsonSerializerSettings();
            jsonSettings.StringEscapeHandling = StringEscapeHandling.EscapeHtml;

            if (jsEncode)
            {
                // Encoding runs after serialization, so the JSON's own quotes are escaped too:
                // {"n":"a"} becomes {\"n\":\"a\"}.
                return JavaScriptStringEncode(JsonConvert.SerializeObject(this, jsonSettings));
            }
            else
            {
                return JsonConvert.SerializeObject(this, jsonSettings);
            }
        }

        protected static T FromJSON<T>(string json)
        {
           return JsonConvert.DeserializeObject<T>(json);
        }

        static string JavaScriptStringEncode(string value)
        {
            // Null and empty input both return an empty string, never null.
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            int startIndex = 0;
            int position = 0;
            bool encodingRequired = false;

            int length = value.Length;

            // Identify the point to start encoding
            for (int scanIndex = startIndex; scanIndex < length; scanIndex++)
            {
                char chr = value[scanIndex];

                // A character needs encoding if it is a control character up to 0x1F or one of " '
                // < > \. The scan stops at the first such character.
                if ((((chr < '\0') || (chr > '\x001f')) && (((chr != '"') && (chr != '\'')) && ((chr != '<') && (chr != '>')))) && (chr != '\\'))
                {
                    continue;
                }

                encodingRequired = true;

                break;
            }

            // When nothing needs escaping, the input is returned unchanged and no copy is built.
            if (!encodingRequired)
            {
                return value;
            }

            StringBuilder builder = new StringBuilder();

            for (position = startIndex; position < length; position++)
            {
                char character = value[position];

                if ((((character >= '\0') && (character <= '\a')) || (character == '\v')) ||
                    (((character >= '\x000e') && (character <= '\x001f')) || ((character == '\'') || (character == '<'))) || (character == '>'))
                {
                    builder.AppendFormat("\\u{0:x4}", (int)character);
                    continue;
                }

                int charCode = character;
                // Backspace, tab, line feed, form feed and carriage return get their short escapes
                // instead; for example, a tab gives \t.
                switch (charCode)
                {
                    case 8:
                        builder.Append(@"\b");
                        continue;

                    case 9:
                        builder.Append(@"\t");
                        continue;

                    case 10:
                        builder.Append(@"\n");
                        continue;

                    case 12:
                        builder.Append(@"\f");
                        continue;

                    case 13:
                        builder.Append(@"\r");
                        continue;

                    case 11:
                        break;

                    default:
                        // A double quote or a backslash is escaped by putting a backslash in front
                        // of it.
                        switch (charCode)
                        {
                            case 0x22:
                                builder.Append("\\\"");
                                continue;

                            case 0x5c:
                                builder.Append(@"\\");
                                continue;
                        }
                        break;
                }
                // Any character not matched above is copied unchanged.
                builder.Append(character);
            }

            return builder.ToString();
        }
    }
}
