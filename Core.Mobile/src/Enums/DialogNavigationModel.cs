/*
 * Holds one dialog navigation option: its text, an integer match value and an optional image, all
 * set through the constructor or at init.
 */
namespace Core.Mobile.Enums
{
    public class DialogNavigationModel
    {
        public DialogNavigationModel(string navigationText, int returnMatch, string image = null)
        {
            NavigationText = navigationText;
            ReturnMatch = returnMatch;
            Image = image;
        }

        public string NavigationText { get; init; }
        public int ReturnMatch { get; init; }

        public string Image { get; init; }
    }
}
