/*
 * Builds a bindable group of fixed modifiers from a ModifierGroupFixed, creating one
 * ModifierFixedItemVm per group item with UniqueId values 1, 2, 3 in item order. Every child
 * shares the group's click and remove commands and receives the group's Id. Each child also gets a
 * command that calls back into DoUpdate, so any child amount refresh rebuilds the "current of
 * maximum" text. The CompaunderService is resolved from the MvvmCross IoC container rather than
 * passed in. The two constructors differ only in whether children read amounts from a given order
 * item.
 */
using System.Collections.Generic;
using System.Linq;
using MinoNia.App.Core.Domain;
using MinoNia.App.Core.Domain.Order;
using MinoNia.App.Core.Resources;
using MinoNia.App.Core.Services.Implementation;
using MinoNia.Shared.Dto;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace MinoNia.App.Core.ViewModels.VmItems
{
    public class ModifierGroupItemVm : MvxNotifyPropertyChanged
    {
        private MvxCommand<ModifierFixedItemVm> _clickCommand;
        private string _groupName;
        private int _maxCount;
        private int _minCount;
        private MvxCommand<ModifierFixedItemVm> _modifierRemoveCommand;
        private MvxObservableCollection<ModifierFixedItemVm> _modifiers;
        private string _currentCountString;

        /// <summary>
        /// Each read creates a new command, but every instance calls this same group's DoUpdate.
        /// Children hold their own instances, and all of them refresh this group's text.
        /// </summary>
        public MvxCommand UpdateCurrentAmountStringCommand => new MvxCommand(DoUpdate);


        public long UniqueId { get; set; } = 0;

        public MvxObservableCollection<ModifierFixedItemVm> Modifiers
        {
            get => _modifiers;
            set => SetProperty(ref _modifiers, value);
        }

        public MvxCommand<ModifierFixedItemVm> ClickCommand
        {
            get => _clickCommand;
            set => SetProperty(ref _clickCommand, value);
        }

        public MvxCommand<ModifierFixedItemVm> ModifierRemoveCommand
        {
            get => _modifierRemoveCommand;
            set => SetProperty(ref _modifierRemoveCommand, value);
        }

        public string GroupName
        {
            get => _groupName;
            set => SetProperty(ref _groupName, value);
        }

        public int MaxCount
        {
            get => _maxCount;
            set => SetProperty(ref _maxCount, value);
        }

        /// <summary>
        /// Computed on every read by summing the children's Amount, so it raises no change event
        /// itself. Modifiers must be set before this is read.
        /// </summary>
        public int CurrentCount
        {
            get => Modifiers.Sum(model => model.Amount);
        }

        public string CurrentCountString
        {
            get => _currentCountString;
            set => SetProperty(ref _currentCountString, value);

        }

        public int MinCount
        {
            get => _minCount;
            set => SetProperty(ref _minCount, value);
        }

        /// <summary>
        /// Builds children that take their amounts from the compaunder's current order item
        /// according to state.
        /// </summary>
        public ModifierGroupItemVm(ModifierGroupFixed groupFixed,
            MvxCommand<ModifierFixedItemVm> modifierClickCommand,
            MvxCommand<ModifierFixedItemVm> modifierRemoveCommand,
            CompaundSliderState state)
        {
            GroupName = groupFixed.Name;
            ClickCommand = modifierClickCommand;
            ModifierRemoveCommand = modifierRemoveCommand;
            var newModifiers = new List<ModifierFixedItemVm>();
            var uniqId = 1;
            var compaunderService = Mvx.IoCProvider.Resolve<CompaunderService>();
            foreach (var modifierFixed in groupFixed.Items)
            {
                // The object initializer runs after the child constructor. The callback is
                // therefore not yet set when the child first computes its amount, and the group
                // calls it explicitly at the end.
                newModifiers.Add(new ModifierFixedItemVm(modifierFixed, ClickCommand, ModifierRemoveCommand, compaunderService,
                    state, groupFixed.Id)
                {
                    UpdateGroupCurrentAmountStringCommand = UpdateCurrentAmountStringCommand,
                    UniqueId = uniqId
                });
                uniqId++;
            }

            Modifiers =
                new MvxObservableCollection<ModifierFixedItemVm>(newModifiers);
            // MaxCount is set before the text is built because the text includes it; MinCount is
            // only stored here.
            MaxCount = groupFixed.MaximumAmount;
            MinCount = groupFixed.MinimumAmount;
            // This first run gives the text its starting value once all children and MaxCount are
            // in place.
            UpdateCurrentAmountStringCommand.Execute();
        }

        /// <summary>
        /// Same construction as the other constructor, except that children read their amounts from
        /// orderItem's primary modifiers.
        /// </summary>
        public ModifierGroupItemVm(ModifierGroupFixed groupFixed,
            MvxCommand<ModifierFixedItemVm> groupModifierClickCommand,
            MvxCommand<ModifierFixedItemVm> removeModifierCommand,
            OrderItem orderItem, CompaundSliderState state)
        {
            var compaunderService = Mvx.IoCProvider.Resolve<CompaunderService>();

            GroupName = groupFixed.Name;
            ClickCommand = groupModifierClickCommand;
            ModifierRemoveCommand = removeModifierCommand;
            var newModifiers = new List<ModifierFixedItemVm>();
            var uniqId = 1;
            foreach (var modifierFixed in groupFixed.Items)
            {
                newModifiers.Add(new ModifierFixedItemVm(modifierFixed, ClickCommand, ModifierRemoveCommand, orderItem,
                    compaunderService, state, groupFixed.Id){
                    UpdateGroupCurrentAmountStringCommand = UpdateCurrentAmountStringCommand,
                    UniqueId = uniqId
                });
                uniqId++;
            }

            Modifiers =
                new MvxObservableCollection<ModifierFixedItemVm>(newModifiers);
            MaxCount = groupFixed.MaximumAmount;
            MinCount = groupFixed.MinimumAmount;
            // As in the other constructor, this must follow the assignments of Modifiers and
            // MaxCount.
            UpdateCurrentAmountStringCommand.Execute();
        }

        private void UpdateAmoutOnlyForAssignedModifiers(CompaundSliderState state,
            List<ModifierFixedItemVm> items, CompaunderService compaunderService)
        {
            if (state == CompaundSliderState.Additives || state == CompaundSliderState.Left)
            {
                foreach (var assignedModifier in compaunderService.CurrentOrderItem
                    .PrimaryAssignedModifiers)
                {
                    var fm = items.FirstOrDefault(model =>
                        model.ModifierFixed.Product.Id ==
                        assignedModifier.Product.Id);
                    if (fm != null)
                        fm.Amount = assignedModifier.Amount;
                }
            }

            if (state == CompaundSliderState.Primary)
            {
                foreach (var assignedModifier in compaunderService.CurrentOrderItem
                    .CommonAssignedModifiers)
                {
                    var fm = items.FirstOrDefault(model =>
                        model.ModifierFixed.Product.Id ==
                        assignedModifier.Product.Id);
                    if (fm != null)
                        fm.Amount = assignedModifier.Amount;
                }
            }

            if (state == CompaundSliderState.Right)
            {
                foreach (var assignedModifier in compaunderService.CurrentOrderItem
                    .SecondaryAssignedModifiers)
                {
                    var fm = items.FirstOrDefault(model =>
                        model.ModifierFixed.Product.Id ==
                        assignedModifier.Product.Id);
                    if (fm != null)
                        fm.Amount = assignedModifier.Amount;
                }
            }
        }

        /// <summary>
        /// Example: children with amounts 1, 0 and 2 and a MaxCount of 3 give "3", a space, the
        /// localized Translate.of text, a space and "3".
        /// </summary>
        private void DoUpdate()
        {
            CurrentCountString = CurrentCount + " " + Translate.of + " " + MaxCount;
        }

    }
}
