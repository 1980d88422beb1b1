/*
 * Shapes a design search response. SearchReturnJSON carries the matched terms, the result designs,
 * other designs, suggested terms and display settings. Each DesignSearchResultJSON describes one
 * design with its flags and designer, plus a list of style variants as DesignSearchStyleJSON.
 * Results can also nest related designs of the same type.
 */
using System;
using System.Collections.Generic;

namespace Dalvaren.Shared.JSON.DesignSearch
{
    public class DesignSearchResultJSON : BaseJSON
    {
        public int DesignID { get; set; }

        public string Description { get; set; }

        public string DesignerName { get; set; }

        public string URL { get; set; }

        public string Name { get; set; }

        public string PhotoCredit { get; set; }

        public string Orientation { get; set; }

        public bool IsFavorite { get; set; }

        public bool IsMatching { get; set; }

        public bool IsPreviouslyUsed { get; set; }

        public bool IsTwoSided { get; set; }

        public int AccountID { get; set; }

        public int DesignerID { get; set; }

        public int ServiceID { get; set; }

        public bool CustomColor { get; set; }

        /// <summary>
        /// RelatedCnt is a stored count and is not derived from RelatedDesigns, so the two can
        /// differ.
        /// </summary>
        public int RelatedCnt { get; set; }

        /// <summary>
        /// The ID of the chosen style, meant to match a StyleID inside Styles. Nothing here checks
        /// that it does.
        /// </summary>
        public int SelectedStyleID { get; set; }

        public string Alt { get; set; }

        public string DesignHint { get; set; }

        public string SpecialFeature { get; set; }

        public string WinnerContestName { get; set; }

        public DateTime? DateSubmittedFinal { get; set; }

        /// <summary>
        /// The element type is this same class, so related designs nest recursively as deep as the
        /// producer fills them.
        /// </summary>
        public List<DesignSearchResultJSON> RelatedDesigns { get; set; }

        public List<DesignSearchStyleJSON> Styles { get; set; }
    }

    /// <summary>
    /// Unlike the result and return types, the style, suggestion and term-type records below do not
    /// derive from BaseJSON except SearchTermJSON.
    /// </summary>
    public class DesignSearchStyleJSON
    {
        public int StyleID { get; set; }

        public string ColorHex { get; set; }

        public string Color { get; set; }

        public string StyleURL { get; set; }

        public string ThumbnailCardURL { get; set; }

        public string ThumbnailSmallURL { get; set; }

        public string HeaderURL { get; set; }

        public string ThumbnailURL { get; set; }
    }

    public class DesignSearchSuggestionJSON
    {
        public int Id { get; set; }
        public string Tag { get; set; }
        public string Parent { get; set; }
        public int TagType { get; set; }
        public string Url { get; set; }
    }

    public class SearchReturnJSON : BaseJSON
    {
        public List<SearchTermJSON> MatchedTerms { get; set; }

        public List<DesignSearchResultJSON> Designs { get; set; }

        public string SearchURL { get; set; }

        public string FeatureHtml { get; set; }

        public int SelectedDesignID { get; set; }

        public int SelectedStyleID { get; set; }

        public List<DesignSearchSuggestionJSON> SuggestedTerms { get; set; }

        public List<string> Terms { get; set; }

        public List<DesignSearchResultJSON> OtherDesigns { get; set; }

        /// <summary>
        /// The initializer runs in the constructor, so "grid" stays in place whenever the value is
        /// not set or a deserialized payload omits it.
        /// </summary>
        public string DisplayMode { get; set; } = "grid";

        public string NonEnglishTermsHtml { get; set; }

        public int SubCollectionDesignTagID { get; set; }

        public int PhotoDesigns { get; set; }
    }

    public class SearchTermJSON : BaseJSON
    {
        public int Id { get; set; }

        public string Term { get; set; }

        public string TermType { get; set; }
    }
}
