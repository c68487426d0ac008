/*
 * Configures the MvvmCross Android application. CreateApp loads the Roboto fonts from assets into
 * a shared dictionary before it creates the app object. FillTargetFactories adds named custom
 * bindings, and InitializeFirstChance registers platform services in the IoC container.
 * InitializeSecondary then registers network callbacks. The lookup dictionary and the custom
 * presenter decide which activity or fragment shows each view model. MvvmCross calls these
 * overrides itself during startup, so none of them is called from this code.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Google.Android.Material.BottomSheet;
using MinoNia.App.Core;
using MinoNia.App.Core.PlatformSpecific;
using MinoNia.App.Core.Services;
using MinoNia.App.Core.ViewModels;
using MinoNia.App.Core.ViewModels.Combo;
using MinoNia.App.Core.ViewModels.Dialogs;
using MinoNia.App.Core.ViewModels.Main;
using MinoNia.App.Core.ViewModels.Pages;
using MinoNia.App.Core.ViewModels.Settings;
using MinoNia.App.CustomBindings;
using MinoNia.App.Extensions;
using MinoNia.App.PlatformSpecific;
using MinoNia.App.Services;
using MinoNia.App.Views;
using MinoNia.App.Views.Dialogs;
using MinoNia.App.Views.Fragments;
using MinoNia.App.Views.Fragments.BasedOnMainActivity;
using MinoNia.App.Views.QuickSettings;
using MinoNia.App.Views.Settings;
using MvvmCross;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.ViewModels;
using MvvmCross.Core;
using MvvmCross.IoC;
using OrderItemVmFunctionTextBinding = MinoNia.App.CustomBindings.OrderItemVmFunctionTextBinding;
using OrderItemVmIsDeletedBinding = MinoNia.App.CustomBindings.OrderItemVmIsDeletedBinding;
using RobotoTypeFace = MinoNia.App.Extensions.Tools.RobotoTypeFace;
using Typeface = Android.Graphics.Typeface;

namespace MinoNia.App
{
	public class Setup : MvxAndroidSetup<MvxApp>
	{
		protected override IMvxApplication CreateApp()
		{
			// Each font is read once here, at app creation, so later code can take it from
			// Tools.Typefaces by its RobotoTypeFace key instead of opening the asset again.
			var typefaces = new Dictionary<RobotoTypeFace, Typeface>
			{
				{RobotoTypeFace.Black, Typeface.CreateFromAsset(Application.Context.Assets, "Roboto-Black.ttf")},
				{RobotoTypeFace.Bold, Typeface.CreateFromAsset(Application.Context.Assets, "Roboto-Bold.ttf")},
				{RobotoTypeFace.Italic, Typeface.CreateFromAsset(Application.Context.Assets, "Roboto-Italic.ttf")},
				{RobotoTypeFace.Light, Typeface.CreateFromAsset(Application.Context.Assets, "Roboto-Light.ttf")},
				{RobotoTypeFace.LightItalic, Typeface.CreateFromAsset(Application.Context.Assets, "Roboto-LightItalic.ttf")},
				{RobotoTypeFace.Medium, Typeface.CreateFromAsset(Application.Context.Assets, "Roboto-Medium.ttf")},
				{RobotoTypeFace.Regular, Typeface.CreateFromAsset(Application.Context.Assets, "Roboto-Regular.ttf")},
				{RobotoTypeFace.Thin, Typeface.CreateFromAsset(Application.Context.Assets, "Roboto-Thin.ttf")},
			};

			Tools.Typefaces = typefaces;

			return new MvxApp();
		}

		protected override void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
		{
			// Calling base first keeps the standard MvvmCross Android target bindings; the
			// registrations below are added to them.
			base.FillTargetFactories(registry);

			// Each factory maps a binding name to a target binding class, which is created for
			// each view bound with that name. Names are matched as strings, so renaming one here
			// means changing every binding expression that uses it.
			registry.RegisterFactory(new MvxCustomBindingFactory<View>("ShapeBackground",
				(view) => { return new ShapeBackgroundColorBinding(view); }));

			registry.RegisterFactory(new MvxCustomBindingFactory<View>("SelectedColor",
				(view) => { return new SelectedSectionColorBinding(view); }));

			registry.RegisterFactory(new MvxCustomBindingFactory<View>("ClickableToOpacity",
				(view) => { return new ClickableToOpacity(view); }));

			registry.RegisterFactory(new MvxCustomBindingFactory<View>("ViewWidth",
				(view) => { return new ViewWidthCustomBinding(view); }));

			// These factories are registered for TextView, so their names apply only to TextView
			// and its subclasses.
			registry.RegisterFactory(new MvxCustomBindingFactory<TextView>("SizeStringToFont",
				(textView) => { return new SizeStringToFontBinding(textView); }));

			registry.RegisterFactory(new MvxCustomBindingFactory<TextView>("AmountWithTextSizeBinding",
				(textView) => { return new AmountWithTextSizeBinding(textView); }));

			registry.RegisterFactory(new MvxCustomBindingFactory<TextView>("OrderItemVmFunctionTextBinding",
				(textView) => { return new OrderItemVmFunctionTextBinding(textView); }));

			registry.RegisterFactory(new MvxCustomBindingFactory<TextView>("OrderItemVmIsDeletedBinding",
				(textView) => { return new OrderItemVmIsDeletedBinding(textView); }));

			// The binding name differs from the class name, so binding expressions must use
			// TableStatusBinding, not TableBackgroundBinding.
			registry.RegisterFactory(new MvxCustomBindingFactory<View>("TableStatusBinding",
				(layout) => { return new TableBackgroundBinding(layout); }));
		}

		protected override void InitializeFirstChance()
		{
			base.InitializeFirstChance();

			// RegisterType builds a new instance on every resolve, so device, printing, settings
			// and toast services keep no state from one resolution to the next.
			Mvx.IoCProvider.RegisterType<IDeviceService, DeviceService>();
			Mvx.IoCProvider.RegisterType<IPrintingService, AndroidPrintingService>();

			Mvx.IoCProvider.RegisterType<IPlatformSpecificSettings, AndroidSettings>();
			Mvx.IoCProvider.RegisterType<IToastService, ToastService>();

			// Created eagerly as one instance, so every resolver sees the same availability flag
			// and the same event subscribers.
			Mvx.IoCProvider.RegisterSingleton(new NetworkManagerService() as INetworkManager);

			// Constructed on first resolve and then shared, so one HttpClient serves every
			// request.
			Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IPlatformSpecificHttpClient, AndroidHttpClient>();

			// The Bluetooth service is also a lazy singleton, so AndroidPrintingService gets the
			// same instance each time it resolves it.
			Mvx.IoCProvider.LazyConstructAndRegisterSingleton(
				() => new AndroidBluetoothService() as IBluetoothService
			);
		}

		public override void InitializeSecondary()
		{
			// Runs after the first-chance registrations, so the services registered above can
			// already be resolved when the network callbacks are set up.
			base.InitializeSecondary();

			var setup = new NetworkSetup();
			setup.RegisterNetworkCallBacks();
		}

		#region FirstChance

		/// <summary>
		/// Maps each view model type to the Android activity or fragment that shows it. The keys
		/// must be unique, because a duplicate key makes the dictionary initializer throw at
		/// startup.
		/// </summary>
		protected override IDictionary<Type, Type> InitializeLookupDictionary()
		{
			return new Dictionary<Type, Type>
			{
				{ typeof(MainViewModel), typeof(MainActivity) },
				{ typeof(LoginPage), typeof(LoginActivity) },
				{ typeof(OrderPage), typeof(Order) },
				{ typeof(ComboOrderItemViewModel), typeof(ComboOrderItemActivity) },
				{ typeof(ComboViewModel), typeof(ComboActivity) },
				{ typeof(OrderItemPage), typeof(OrderItemFragment) },
				{ typeof(SettingsPage), typeof(SettingsActivity) },
				{ typeof(OrdersPage), typeof(Orders) },
				{ typeof(TablesPage), typeof(ChooseTable) },
				{ typeof(NotPrinted), typeof(NotPrintedFragment) },
				{ typeof(PrintedAndNotServed), typeof(PrintedAndNotServedFragment) },
				{ typeof(Actions), typeof(ActionsBottom) },
				{ typeof(BottomTwoActions), typeof(ErrorSaveBottomFragment) },
				{ typeof(OrderTypesPage), typeof(OrderTypesFragment) },
				{ typeof(SectionsFilter), typeof(SectionsFilterFragment) },
				{ typeof(Amount), typeof(AmountFragment) },
				{ typeof(PaymentsPage), typeof(PayOrder) },
				{ typeof(GuestInfoPage), typeof(GuestInfo) },
				{ typeof(DiagnosticPage), typeof(SupportActivity) },
				{ typeof(PaymentItemSumDialogViewModel), typeof(EditPaymentSumFragment) },
				{ typeof(GuestsCountPage), typeof(GuestCountFragment) },
				{ typeof(MobilePrintingSettingsViewModel), typeof(MobilePrintingSettingsActivity) },
				{ typeof(BeginDemoPage), typeof(StartActivity) },
				{ typeof(EmptyViewModel), typeof(HostActivity) },
				{ typeof(QuickSettingsPage), typeof(QuickSettingsFragment) },
				{ typeof(ConnectedToOrganizationPage), typeof(ConnectedToOrganizationFragment) },
				{ typeof(SelectLanguagePage), typeof(SelectLanguageActivity) },
				{ typeof(OrderScannerPage), typeof(CardOnEnter) },
				{ typeof(Alert), typeof(AlertFragment) },
				{ typeof(CheckinPage), typeof(Checkin) }
			};
		}
		
		#endregion
		
		protected override IMvxAndroidViewPresenter CreateViewPresenter()
		{
			// Replaces the default presenter, and passes it the assemblies in which views are
			// looked up.
			return new MinoNiaPresenter(AndroidViewAssemblies);
		}
	}
}
