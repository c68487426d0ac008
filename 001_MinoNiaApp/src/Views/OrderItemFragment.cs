/*
 * Activity for editing one order item: a three-column modifier grid, size and simple-modifier
 * sections inflated from view stubs only when the page has them, and a one-line comment editor in
 * a dialog bound two-way to the view model's Comment. The view model calls back through
 * ChangeCollectStatusAction to swap or gray the OK icon on the UI thread. The back key and the
 * back button close through CloseCommand, while the toolbar's home item uses CloseAndSaveCommand.
 */
using System;
using System.Linq.Expressions;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Runtime;
using AndroidX.Core.Content;
using AndroidX.Core.Graphics.Drawable;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using MinoNia.App.Core.ViewModels.Pages;
using MinoNia.App.Extensions;
using MinoNia.App.GroupedRecycleView.Modifiers;
using MinoNia.App.Views.Custom;
using MvvmCross.AdvancedRecyclerView;
using MvvmCross.Binding.BindingContext;
using Serilog;
using AlertDialog = Android.App.AlertDialog;


namespace MinoNia.App.Views
{
    /// <summary>
    /// SingleTask reuses an existing instance of this activity instead of stacking a new one.
    /// </summary>
    [Activity(LaunchMode = LaunchMode.SingleTask)]
    public class OrderItemFragment
        : BaseActivity<OrderItemPage>
    {
        private ImageButton _backButton;
        private ImageButton _cancelButton;
        private ImageButton _commentButton;
        private AlertDialog _commentDialog;
        private EditText _commentInput;
        private InputMethodManager _inputMethodManager;
        private MvxAdvancedRecyclerView _modifierGroupsRecyclerView;
        private ImageButton _okButton;

        protected override int Layout => Resource.Layout.order_item_layout;
   protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);


            _modifierGroupsRecyclerView = FindViewById<MvxAdvancedRecyclerView>(Resource.Id.rv_modifier_groups_list);
            // Three spans per row; ModifiersSpanSizeLookup, given the recycler view, decides how
            // many spans each item takes.
            NotScrolledGridLayoutManager layoutManager = new NotScrolledGridLayoutManager(this, 3);
            layoutManager.SetSpanSizeLookup(new ModifiersSpanSizeLookup(_modifierGroupsRecyclerView));
            _modifierGroupsRecyclerView.SetLayoutManager(layoutManager);

            _okButton = FindViewById<ImageButton>(Resource.Id.button_ok);
            _backButton = FindViewById<ImageButton>(Resource.Id.button_back);
            _backButton.Click += BackButtonOnClick;
            _cancelButton = FindViewById<ImageButton>(Resource.Id.button_cancel);
            
            // The view model keeps this callback and calls it when the collect state changes; the
            // handler does its view work through RunOnUiThread.
            ViewModel.ChangeCollectStatusAction = ChangeCollectStatusAction;
            if (!ViewModel.IsUiEnabled)
            {
                // With the UI disabled, only the cancel icon is tinted gray here.
                GrayTintButton(_cancelButton);
            }

            if (ViewModel.HaveSizes)
            {
                // The title TextViews exist only after their stub is inflated, so they are looked
                // up after inflation.
                FindViewById(Resource.Id.stub_sizes).SetViewStubVisibilityAndInflate(this);
                FindViewById<TextView>(Resource.Id.tv_sizes_title).Text = Core.Resources.Translate.size;
            }

            if (ViewModel.HaveSimpleModifiers)
            {
                FindViewById(Resource.Id.stub_additional_modifiers).SetViewStubVisibilityAndInflate(this);
                FindViewById<TextView>(Resource.Id.tv_additional_modifiers_title).Text =
                    Core.Resources.Translate.simple_modifiers;
            }

            var set = this.CreateBindingSet<OrderItemFragment, OrderItemPage>();
            _commentButton = FindViewById<ImageButton>(Resource.Id.button_comment);
            _cancelButton = FindViewById<ImageButton>(Resource.Id.button_cancel);
            _commentButton.Click += CommentButtonOnClick;
            // -1 and -2 are MATCH_PARENT and WRAP_CONTENT, so the field fills the dialog's width;
            // the margins are given in dp and converted to pixels.
            _commentInput = new EditText(this)
            {
                BackgroundTintList = ContextCompat.GetColorStateList(this, Resource.Color.tint)!,
                LayoutParameters = new FrameLayout.LayoutParams(-1, -2)
                {
                    LeftMargin = (int) this.DpToPx(16),
                    RightMargin = (int) this.DpToPx(16),
                    TopMargin = (int) this.DpToPx(8),
                    BottomMargin = (int) this.DpToPx(8)
                },
                Gravity = GravityFlags.Top,
                Hint = Core.Resources.Translate.comments_to_the_dish,
                Ellipsize = TextUtils.TruncateAt.End,
                Focusable = true,
                FocusableInTouchMode = true
            };

            // Single line with end ellipsizing keeps long comments on one line in the dialog.
            _commentInput.SetSingleLine(true);
            _commentInput.SetMinLines(1);
            _commentInput.SetMaxLines(1);
            // Two-way binding writes each edit straight to Comment, so the dialog's OK button has
            // nothing to copy.
            set.Bind(_commentInput).For(input => input.Text).To(vm => vm.Comment).TwoWay();
            set.Apply();

            var dialogLayout = new FrameLayout(this);
            dialogLayout.AddView(_commentInput);


            var builder = new AlertDialog.Builder(this);
            builder.SetTitle(Core.Resources.Translate.edit_comment);
            builder.SetView(dialogLayout);
            // OK only closes the dialog, because the text is already in the view model.
            builder.SetPositiveButton("OK", OkButtonOnClick);
            _commentDialog = builder.Create();
            // DismissEvent is used rather than CancelEvent, so the keyboard reset runs however the
            // dialog closes, including through OK's Cancel.
            _commentDialog.DismissEvent += CommentDialogOnCancelEvent;
            
            _inputMethodManager = (InputMethodManager) GetSystemService(InputMethodService);
        }
        
        private void CommentDialogOnCancelEvent(object sender, EventArgs eventArgs)
        {
            // Resets the soft input request set in CommentButtonOnClick so the keyboard is not
            // forced open once the dialog has closed.
            _commentDialog.Window!.SetSoftInputMode(SoftInput.StateHidden);
        }
        
        private void DeleteButtonOnClick(object sender, DialogClickEventArgs e)
        {
            HideKeyboard();
            _commentDialog.Cancel();
            ViewModel.RemoveOrderItemCommand.Execute();
        }

        private void OkButtonOnClick(object sender, DialogClickEventArgs dialogClickEventArgs)
        {
            _commentDialog.Cancel();
        }
        
        private void CommentButtonOnClick(object sender, EventArgs e)
        {
            // The mode is set before Show so the keyboard opens with the dialog; focus is
            // requested after Show, once the field is on screen.
            _commentDialog.Window!.SetSoftInputMode(SoftInput.StateVisible);
            _commentDialog.Show();
            _commentInput.RequestFocus();
        }
        
        private void GrayTintButton(ImageButton button)
        {
            var backgroundDrawable = button.Drawable;
            if (backgroundDrawable != null)
            {
                var backgroundDrawableCompat = DrawableCompat.Wrap(backgroundDrawable!);
                // Mutate gives this button its own drawable state, so the gray tint does not
                // spread to other users of the same drawable.
                DrawableCompat.SetTint(backgroundDrawableCompat.Mutate(), ContextCompat.GetColor(this, Resource.Color.gray));
                button.SetImageDrawable(backgroundDrawableCompat);
            }
        }

        private void ChangeCollectStatusAction()
        {
            // CanCollect loads a fresh check drawable; otherwise the current icon is tinted gray.
            // Both changes are posted to the UI thread.
            if (ViewModel.CanCollect)
            {
                RunOnUiThread(() =>
                {
                    Drawable drawable = ContextCompat.GetDrawable(this, Resource.Drawable.address_check);
                    drawable!.Mutate();
                    _okButton.SetImageDrawable(drawable);
                });
            }
            else
            {
                RunOnUiThread(() =>
                {
                    var backgroundDrawable = _okButton.Drawable;
                    if (backgroundDrawable != null)
                    {
                        var backgroundDrawableCompat = DrawableCompat.Wrap(backgroundDrawable!);
                        DrawableCompat.SetTint(backgroundDrawableCompat.Mutate(), ContextCompat.GetColor(this, Resource.Color.gray));
                        _okButton.SetImageDrawable(backgroundDrawable);
                    }
                });
            }
            // Raised on the calling thread right after posting, so bindings on CanCollect may
            // refresh before the icon changes.
            ViewModel.RaisePropertyChanged(nameof(ViewModel.CanCollect));
        }

        private void BackButtonOnClick(object sender, EventArgs eventArgs)
        {
            ViewModel.CloseCommand.Execute();
        }
        
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == global::Android.Resource.Id.Home)
            {
                // Only the toolbar home item saves on close; the back button and the back key use
                // CloseCommand.
                ViewModel.CloseAndSaveCommand.Execute();
            }
            return base.OnOptionsItemSelected(item);
        }

        public override void OnBackPressed() => ViewModel.CloseCommand.Execute();
    }
}
