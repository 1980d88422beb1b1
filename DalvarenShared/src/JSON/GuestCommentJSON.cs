/*
 * Records a guest's comment on an item, with a UTC timestamp, a Hidden flag and the item's ID,
 * type and name.
 */
using System;

namespace Dalvaren.Shared.JSON
{
    public class GuestCommentJSON
    {
        public string Comment { get; set; }

        public DateTime DateUTC { get; set; }

        public int GuestCommentID { get; set; }

        public bool Hidden { get; set; }

        public int ItemID { get; set; }

        public string ItemName { get; set; }

        public int ItemTypeID { get; set; }

        public string Name { get; set; }
    }
}
