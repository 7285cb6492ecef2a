// Stand-in for the Android host: an alert dialog that a user answers. Each dialog shown is recorded
// in Shown; it is answered at once with the next answer a run or test queued in Answers (a button
// or list item label, and the text typed in its field), else with its negative button.
using Android.Content;

namespace Android.App
{
    public class AlertDialog : Java.Lang.Object
    {
        public const int ButtonPositive = -1;
        public const int ButtonNegative = -2;
        public const int ButtonNeutral = -3;

        private static readonly object Gate = new object();

        private readonly Builder builder;

        private AlertDialog(Builder builder)
        {
            this.builder = builder;
        }

        public static Queue<(string Label, string Text)> Answers { get; } = new Queue<(string Label, string Text)>();

        public static List<AlertDialog> Shown { get; } = new List<AlertDialog>();

        public event EventHandler DismissEvent;

        public string Title => builder.Title;

        public string Message => builder.Message;

        public IReadOnlyList<string> Buttons => builder.Buttons.Select(button => button.Label).ToList();

        public IReadOnlyList<string> Items => builder.Items;

        public string Answer { get; private set; }

        /// <summary>
        /// Unlike Android, where Show displays the dialog and returns before the user taps
        /// anything, this stub answers at once on the calling thread: it runs the chosen button's
        /// or item's handler and raises DismissEvent before Show returns.
        /// </summary>
        public void Show()
        {
            (string Label, string Text) answer;
            lock (Gate)
            {
                Shown.Add(this);
                if (!Answers.TryDequeue(out answer))
                {
                    answer = (builder.Buttons.FirstOrDefault(button => button.Which == ButtonNegative).Label, null);
                }
            }

            if (answer.Text != null && builder.View is Widget.EditText field)
            {
                field.Text = answer.Text;
            }

            Answer = answer.Label;
            var button = builder.Buttons.FirstOrDefault(b => b.Label == answer.Label);
            int item = builder.Items == null ? -1 : Array.IndexOf(builder.Items, answer.Label);
            if (button.Click != null)
            {
                button.Click(this, new DialogClickEventArgs(button.Which));
            }
            else if (item >= 0)
            {
                builder.ItemClick?.Invoke(this, new DialogClickEventArgs(item));
            }

            DismissEvent?.Invoke(this, EventArgs.Empty);
        }

        public class Builder : Java.Lang.Object
        {
            public Builder(Context context)
            {
                Context = context;
            }

            public Context Context { get; }

            internal string Title { get; private set; }

            internal string Message { get; private set; }

            internal List<(string Label, int Which, EventHandler<DialogClickEventArgs> Click)> Buttons { get; } = new List<(string, int, EventHandler<DialogClickEventArgs>)>();

            internal string[] Items { get; private set; }

            internal EventHandler<DialogClickEventArgs> ItemClick { get; private set; }

            internal Views.View View { get; private set; }

            public Builder SetTitle(string title)
            {
                Title = title;
                return this;
            }

            public Builder SetMessage(string message)
            {
                Message = message;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(text, ButtonPositive, handler);

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(text, ButtonNegative, handler);

            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(text, ButtonNeutral, handler);

            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler)
            {
                Items = items;
                ItemClick = handler;
                return this;
            }

            public Builder SetView(Views.View view)
            {
                View = view;
                return this;
            }

            public AlertDialog Create() => new AlertDialog(this);

            private Builder SetButton(string text, int which, EventHandler<DialogClickEventArgs> handler)
            {
                // Setting a button of the same kind twice adds a second entry in this stub, while
                // Android keeps one button per kind and replaces its label and handler.
                Buttons.Add((text, which, handler));
                return this;
            }
        }
    }
}

namespace Android.Content
{
    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }
}

namespace Android.Views
{
    public class View : Java.Lang.Object
    {
    }
}
