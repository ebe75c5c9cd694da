/*
 * A search field whose placeholder is set at construction to the localized Search_UserAction text.
 */
using DevKit.L10N;

namespace DevKit
{
    public class SearchField : ViewKit.SearchField
    {
        public SearchField() : base()
        {
            Placeholder = Localized.String("Search_UserAction");
        }
    }
}
