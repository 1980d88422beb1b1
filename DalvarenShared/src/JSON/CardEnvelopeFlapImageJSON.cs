/*
 * Links a card to an envelope flap image, with the image size and top padding.
 */
using Dalvaren.Shared;

namespace Dalvaren.Shared.JSON
{
    public class CardEnvelopeFlapImageJSON
    {
        public int CardID { get; set; }
        public int EnvelopeFlapImageID { get; set; }
        public int ImageSize { get; set; }
        public int TopPadding { get; set; }
    }
}
