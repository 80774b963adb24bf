/*
 * Builds a data-entry page from a supplied map of keys to entry fields, and sends the entered
 * values when its button is pressed. The constructor stores the request settings and calls
 * DrawForm, which lays out one label and field per row and adds the send button below them.
 * Pressing the button runs Gonder on the main thread. Gonder sends the values by POST or GET,
 * shows the outcome in an alert, passes it to SetResult, and then swaps the entry view for the
 * result view.
 */
namespace AndroidForm
{
    using AndroidForm.SnRutilities;

    using Newtonsoft.Json;

    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FormPage : ContentPage, IDisposable
    {
        private readonly string[] labels_title;
        private readonly string useraction;
        /// <summary>
        /// Not readonly, but only read after construction. Gonder copies it as the prefix for each
        /// query.
        /// </summary>
        private string url_parameters;
        private const int column = 1;
        private readonly string MainTitle;
        private readonly string button_apply_text;
        private readonly string success_message;
        private readonly string method;
        private readonly string url;
        private readonly Dictionary<String, Entry> entries_dict;

        public FormPage(string useraction, string url_parameters, string url,
            Dictionary<String, Entry> entries_dict, string[] labels_title, string MainTitle,string success_message, string method,string button_apply_text)
        {
            InitializeComponent();

            LoadingPage.DrawStatus(StatusLabel);

            this.useraction = useraction;
            this.url_parameters = url_parameters;
            this.entries_dict = entries_dict;
            this.labels_title = labels_title;
            this.MainTitle = MainTitle;
            this.button_apply_text = button_apply_text;
            this.success_message = success_message;
            this.method = method;
            this.url = url;
            DrawForm();
        }

        private void DrawForm()
        {
            int row = 0;
            int quest_id = 0;

            foreach (KeyValuePair<String, Entry> a in entries_dict)
            {
                // Every row is Auto-sized, so inserting at index 0 rather than appending leaves
                // the layout of placed children unchanged.
                entries_grid.RowDefinitions.Insert(0, new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });

                // Hidden fields get an invisible label holding the dictionary key, so their row
                // still has a label in column 1.
                if (!a.Value.IsVisible)
                {
                    entries_grid.Children.Add(new Label() { IsVisible = false, Text = a.Key + " : ", VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand }, column, row);
                }
                else
                {
                    // Titles are consumed only by visible fields, in order. With fields x, hidden
                    // y and z and titles ["A","B"], rows read "A : ", hidden "y : ", "B : ". Once
                    // the titles run out, later visible fields get no label.
                    if (quest_id < labels_title.Length)
                    {
                        entries_grid.Children.Add(new Label() { IsVisible = true, Text = labels_title[quest_id] + " : ", VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand }, column, row);
                        quest_id++;
                    }
                }
                entries_grid.Children.Add(a.Value, 2, row);
                row++;
            }
            // One extra row for the button, which lands in the row after the last field (row 3 for
            // three fields).
            entries_grid.RowDefinitions.Insert(0, new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });
            Button send_button = new Button() { Text = button_apply_text, VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.EndAndExpand };
            send_button.Clicked += Gonder;
            entries_grid.Children.Add(send_button, 2, row);
            row++;
        }

        /// <summary>
        /// Returns this so the call can be chained. The UI change is queued on the main thread and
        /// may run after the return.
        /// </summary>
        public FormPage SetDetailsView(string details_title, string details_content)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                DetailsView.IsVisible = true;
                DetailsTitle.Text = details_title;
                DetailsContent.Text = details_content;
            });
            return this;
        }



        private void SetResult(string result_text, bool success)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                ResultLabel.Text = result_text;

                if (success)
                {
                    ResultLabel.TextColor = Color.Green;
                }
                else
                {
                    ResultLabel.TextColor = Color.Red;
                }
            });
        }

        /// <summary>
        /// Only suppresses finalization and releases nothing else.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }

        private void Gonder(object sender, System.EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                View[] entry_values = entries_view.Children.Where(v => v.GetType() == typeof(Entry)).ToArray();

                // Each press builds its query on a copy, so a second press does not extend the
                // first one's.
                string url_parameters = this.url_parameters;
                int quest_counter = 0;
                // Joins key=value pairs with "&" and no trailing separator. A null Text is sent as
                // empty, and values are percent-escaped. With fields {x:"a b", y:null} the text
                // "x=a%20b&y=" is appended directly to the stored prefix, with no separator added
                // between them.
                foreach (KeyValuePair<String, Entry> a in entries_dict)
                {
                    url_parameters += string.Format("{0}={1}", a.Key, Uri.EscapeDataString(a.Value.Text ?? ""));
                    quest_counter += 1;
                    if (quest_counter != entries_dict.Count)
                    {
                        url_parameters += "&";
                    }
                }
                string Result="FAILED";
                string Result_MSG="";

                switch (method)
                {
                    case "POST":
                        {
                            // The POST path builds its body from the dictionary itself and ignores
                            // the query string built above.
                            string parameters = Converter.DictionaryToUriParameters(entries_dict);
                            // Result arrives through the out parameter, and the message is chosen
                            // here rather than read from the server.
                            WebsUtil.PostHtml(url, 10, parameters, out Result);
                            Result_MSG = Result == "SUCCESS" ? "Form Başarıyla Gönderildi" : "Form Gönderilemedi";
                            break;
                        }
                    case "GET":
                        // The GET path reads both the status and the message from the response
                        // attributes.
                        Dictionary<string, string> attr = Converter.AttrToDictionary(await WebsUtil.SendParameter(this.useraction, url_parameters));
                        // If the response lacks "Result", TryGetValue sets Result to null, which
                        // counts as a failure below.
                        attr.TryGetValue("Result", out Result);
                        attr.TryGetValue("Result_MSG", out Result_MSG);
                        attr.Clear();
                        break;
                }

                // Any method other than POST or GET leaves Result as "FAILED" with an empty
                // message, so it takes the failure branch.
                if (Result == "SUCCESS")
                {
                    Result_MSG += "\n" + success_message;

                    // The alert is awaited, so the result label and view switch only update after
                    // the user dismisses it.
                    await Application.Current.MainPage.DisplayAlert("İŞLEM - " + MainTitle, Result_MSG, "X");
                    SetResult(Result_MSG, true);
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("İŞLEM - " + MainTitle, Result_MSG, "X");
                    SetResult(Result_MSG, false);
                }
                // Hiding the entries after any outcome means a failed submission cannot be resent
                // from this page instance.
                entries_view.IsVisible = false;
                ResultView.IsVisible = true;
            });
        }
    }
}
