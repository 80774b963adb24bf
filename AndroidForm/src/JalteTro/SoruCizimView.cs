using Xamarin.Forms;

namespace AndroidForm.JalteTro
{
    /// <summary>
    /// One question slot: its views stacked one per row.
    /// </summary>
    public class SoruCizimView : StackLayout
    {
        /// <summary>
        /// Each view gets the margin at its own index.
        /// </summary>
        public void AddChildRow(View[] views, Thickness[] margins)
        {
            for (int i = 0; i < views.Length; i++)
            {
                views[i].Margin = margins[i];
                Children.Add(views[i]);
            }
        }
    }
}
