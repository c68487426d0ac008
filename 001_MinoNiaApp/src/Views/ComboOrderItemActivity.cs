/*
 * Shows the editor for one combo order item, bound to ComboOrderItemViewModel: a three-column grid
 * of modifier groups, OK, cancel and comment image buttons, and a comment dialog whose text field
 * is two-way bound to the view model's Comment. OnCreate initializes the view model and then wires
 * the views and bindings. It hands ChangeCollectStatusAction to the view model so the view model
 * can make the activity recolor the OK button, and OnResume calls it so the button matches
 * CanCollect whenever the screen returns. Back press runs CloseCommand, while the options item
 * with the compared id runs CloseAndSaveCommand, and custom animations play on opening and
 * finishing.
 */
using System;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using AndroidX.Core.Graphics.Drawable;
using FFImageLoading.Cross;
using MinoNia.App.Core.Resources;
using MinoNia.App.Core.Services.Implementation;
using MinoNia.App.Extensions;
using MinoNia.App.GroupedRecycleView.Modifiers;
using MinoNia.App.Views.Custom;
using MvvmCross;
using MvvmCross.AdvancedRecyclerView;
using MvvmCross.Binding.BindingContext;
using MinoNia.App.Core.ViewModels.Combo;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace MinoNia.App.Views
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class ComboOrderItemActivity : BaseActivity<ComboOrderItemViewModel>
    {
        #region Properties

        private ImageButton _cancelButton;
        private ImageButton _commentButton;
        /// <summary>
        /// Built once in OnCreate and reused by every comment-button click, so the bound text field
        /// inside it keeps its state between openings.
        /// </summary>
        private AlertDialog _commentDialog;
        private EditText _commentInput;
        /// <summary>
        /// Fetched at the end of OnCreate and used both to force the keyboard open for the comment
        /// field and to hide it again.
        /// </summary>
        private InputMethodManager _inputMethodManager;

        private MvxAdvancedRecyclerView _modifierGroupsRecyclerView;
        private ImageButton _okButton;
        private Toolbar _toolbar;
        private MvxCachedImageView mvxCachedImage;

        #endregion

        protected override int Layout => 2131492906;

        protected override void OnCreate(Bundle bundle)
        {
            // Sets the opening animation pair; Finish applies a different pair when the activity
            // closes.
            OverridePendingTransition(2130771980, 2130771982);
            base.OnCreate(bundle);
            // Initialized before the binding set is applied, so Comment already holds its value
            // when the two-way binding first fills the text field.
            ViewModel.Initialize();

            var bindingSet = this.CreateBindingSet<ComboOrderItemActivity, ComboOrderItemViewModel>();

            // Toolbar
            _toolbar = FindViewById<Toolbar>(2131296436);
            SetSupportActionBar(_toolbar);
            // With both flags off, the toolbar shows no home or up icon, so its options-item path
            // is not reached through a visible icon.
            SupportActionBar.SetDisplayHomeAsUpEnabled(false);
            SupportActionBar.SetDisplayShowHomeEnabled(false);

            // Modifiers RecyclerView  
            _modifierGroupsRecyclerView = FindViewById<MvxAdvancedRecyclerView>(2131296646);
            // The grid has 3 columns, and ModifiersSpanSizeLookup decides from the recycler view
            // how many of those 3 each item spans.
            var modifiersLayoutManager = new NotScrolledGridLayoutManager(this, 3);
            modifiersLayoutManager.SetSpanSizeLookup(new ModifiersSpanSizeLookup(_modifierGroupsRecyclerView));
            _modifierGroupsRecyclerView.SetLayoutManager(modifiersLayoutManager);

            // Selected Size TextView
            var sizeTextView = FindViewById<TextView>(2131296433);
            sizeTextView.Text = Translate.size;

            // Buttons
            _commentButton = FindViewById<ImageButton>(2131296427);
            _cancelButton = FindViewById<ImageButton>(2131296430);

            _commentButton.Click += CommentButtonOnClick;

            // Image View
            mvxCachedImage = FindViewById<MvxCachedImageView>(2131296414);

            // Comment Dialog
            _commentInput = new EditText(this)
            {
                LayoutParameters = new FrameLayout.LayoutParams(
                    ViewGroup.LayoutParams.MatchParent,
                    ViewGroup.LayoutParams.WrapContent)
                {
                    LeftMargin = (int)Tools.DpToPx(this, 16),
                    RightMargin = (int)Tools.DpToPx(this, 16),
                    TopMargin = (int)Tools.DpToPx(this, 8),
                    BottomMargin = (int)Tools.DpToPx(this, 8)
                },
                BackgroundTintList = ContextCompat.GetColorStateList(this, 2131099878),
                Gravity = GravityFlags.Top,
                Hint = Translate.comments_to_the_dish,
                Ellipsize = TextUtils.TruncateAt.End,
                Focusable = true,
                FocusableInTouchMode = true
            };
            // Together with Ellipsize End in the initializer, a long comment stays on one line and
            // is cut off with an ellipsis instead of wrapping.
            _commentInput.SetSingleLine(true);
            _commentInput.SetMinLines(1);
            _commentInput.SetMaxLines(1);

            // TwoWay means typing writes into vm.Comment and changes from the view model refill
            // the field, so the dialog never copies the text itself; Apply on the next line
            // activates this binding.
            bindingSet.Bind(_commentInput).For(input => input.Text).To(vm => vm.Comment).TwoWay();
            bindingSet.Apply();

            // The EditText is wrapped in a FrameLayout so its FrameLayout.LayoutParams margins
            // take effect inside the dialog.
            var layout = new FrameLayout(this);
            layout.AddView(_commentInput);

            var builder = new AlertDialog.Builder(this);
            builder.SetTitle(Translate.edit_comment);
            builder.SetView(layout);
            builder.SetPositiveButton("OK", OkButtonOnClick);
            _commentDialog = builder.Create();
            // DismissEvent fires for the OK path, which calls Cancel, and for any other way the
            // dialog closes, so the keyboard is hidden on every close.
            _commentDialog.DismissEvent += CommentDialogOnCancelEvent;

            _okButton = FindViewById<ImageButton>(2131296431);

            var currentGroupsCount = Mvx.IoCProvider.Resolve<ComboService>().GroupsCount;
            FindViewById<FrameLayout>(2131296434).BringToFront();

            ViewModel.ChangeCollectStatusAction = ChangeCollectStatusAction;
            // When the UI is disabled, only the cancel and comment icons are tinted gray; their
            // layout and state are left as they are.
            if (!ViewModel.IsUiEnabled)
            {
                GrayTintButton(_cancelButton);
                GrayTintButton(_commentButton);
            }

            _inputMethodManager = (InputMethodManager)GetSystemService(InputMethodService);
        }

        private void CommentDialogOnCancelEvent(object sender, EventArgs eventArgs)
        {
            HideKeyboard();
        }

        /// <summary>
        /// Wraps the icon so DrawableCompat can tint it, and mutates it so the gray tint stays on
        /// this button's drawable instead of its shared state; a button with no drawable is left
        /// unchanged.
        /// </summary>
        private void GrayTintButton(ImageButton button)
        {
            var drawable = button.Drawable;
            if (drawable != null)
            {
                var wrapped = DrawableCompat.Wrap(drawable);
                DrawableCompat.SetTint(wrapped.Mutate(), ContextCompat.GetColor(this, 2131099783));
                button.SetImageDrawable(wrapped);
            }
        }

        /// <summary>
        /// The callback can arrive from the view model, so both branches marshal their drawable
        /// work to the UI thread. When CanCollect is true, a fresh resource drawable replaces any
        /// earlier gray tint; when it is false, the current drawable is tinted gray. The
        /// property-changed notice is raised right away, without waiting for the queued UI work.
        /// </summary>
        private void ChangeCollectStatusAction()
        {
            if (ViewModel.CanCollect)
                RunOnUiThread(() =>
                {
                    var drawable = ContextCompat.GetDrawable(this, 2131231009);
                    drawable.Mutate();
                    _okButton.SetImageDrawable(drawable);
                });
            else
                RunOnUiThread(() =>
                {
                    var drawable = _okButton.Drawable;
                    if (drawable != null)
                    {
                        var wrapped = DrawableCompat.Wrap(drawable);
                        DrawableCompat.SetTint(wrapped.Mutate(), ContextCompat.GetColor(this, 2131099783));
                        _okButton.SetImageDrawable(wrapped);
                    }
                });

            ViewModel.RaisePropertyChanged(nameof(ViewModel.CanCollect));
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Calls the callback assigned in OnCreate through the view model, so the OK icon is
            // re-evaluated against CanCollect on every resume.
            ViewModel.ChangeCollectStatusAction();
        }

        private void OkButtonOnClick(object sender, DialogClickEventArgs dialogClickEventArgs)
        {
            HideKeyboard();
            _commentDialog.Cancel();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The command runs only for the compared id, and every item still falls through to the
            // base handler.
            if (item.ItemId == 16908332) ViewModel.CloseAndSaveCommand.Execute();
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// The dialog is shown first, so the focus request and the forced keyboard target the field
        /// that is now on screen.
        /// </summary>
        private void CommentButtonOnClick(object sender, EventArgs e)
        {
            _commentDialog.Show();
            _commentInput.RequestFocus();
            _inputMethodManager.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.NotAlways);
        }

        public override void OnBackPressed()
        {
            // The base handler is not called; closing is left entirely to CloseCommand.
            ViewModel.CloseCommand.Execute();
        }

        public override void Finish()
        {
            base.Finish();
            // Runs after base.Finish and sets the closing animation pair.
            OverridePendingTransition(2130771981, 2130771983);
        }
    }
}
