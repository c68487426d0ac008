/*
 * Represents one dish line of an order as an MvvmCross view model, built either from a saved order
 * line or from a menu product. Sizes and extras come from the repository service resolved from the
 * IoC container. The restoring constructor copies the saved values, then refreshes size prices,
 * default counts and free counts from the current menu. The two product constructors assign the
 * menu's default size and call UpdateDefaultModifiers to fill in the default extras. Extras sit in
 * three lists: common ones for the whole dish, and per-half ones for the first and second product
 * of a combined dish. Price recomputes the per-unit price from the size, the halves and those
 * lists on every read, and the setters raise change notices so bound views refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MinoNia.App.Core.Services.Implementation;
using MinoNia.App.Core.ViewModels.VmItems;
using MinoNia.Shared.Dto;
using MinoNia.Shared.Enums;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace MinoNia.App.Core.Domain.Order
{
	public class OrderItem : MvxViewModel
	{
		/// <summary>
		/// Restores a line from a saved ProductInOrder. Values are copied first, then default
		/// counts, free counts and the size price are refreshed from the current menu, so Price
		/// works from current figures wherever a match is found. ResultSum is kept as stored.
		/// </summary>
		public OrderItem(ProductInOrder productInOrder, MvxCommand<OrderDishItemVm> removeOrderItemCommand, MvxCommand updateGuestsCommand)
		{
			SavedOrderItem = productInOrder;
			
			_repository = Mvx.IoCProvider.Resolve<RepositoryService>();

			UpdateGuestsCommand = updateGuestsCommand;
			
			this.Id = productInOrder.Id;
			this.Name = productInOrder.PrimaryProduct.Name;
			this.Amount = productInOrder.Amount;
			this.Status = productInOrder.Status;
			this.PrimaryProduct = productInOrder.PrimaryProduct;
			// New lists are made here, so adding or removing extras on this line leaves the saved
			// item's own lists as they were.
			this.PrimaryAssignedModifiers =
				new List<ModifierInOrder>(productInOrder.PrimaryAssignedModifiers);
			this.SecondaryAssignedModifiers =
				new List<ModifierInOrder>(productInOrder.SecondaryAssignedModifiers);
			this.CommonAssignedModifiers =
				new List<ModifierInOrder>(productInOrder.CommonAssignedModifiers);

			// Only extras already on the line are updated, matched by product Id. Menu extras not
			// on the line are not added, and line extras the menu no longer lists keep their
			// stored counts.
			var simpleMods = _repository.GetSimpleModifiersForProduct(this.PrimaryProduct, false);
			if (simpleMods != null)
			{
				foreach (var modifier in simpleMods)
				{
					var primary = PrimaryAssignedModifiers.FirstOrDefault(order => order.Product.Id == modifier.Product.Id);
					if (primary != null)
					{
						primary.DefaultAmount = modifier.DefaultAmount;
						primary.FreeChargeAmount = modifier.FreeChargeAmount;
					}
				}
			}

			this.RemoveCommand = removeOrderItemCommand;
			this.Comment = productInOrder?.Comment?.Comment;
			this.Course = productInOrder.Course;

			this.PrintTime = productInOrder.PrintTime;
			this.CookingStartTime = productInOrder.CookingStartTime;
			this.CookingFinishTime = productInOrder.CookingFinishTime;
			this.ServeTime = productInOrder.ServeTime;

			this.SecondaryProduct = productInOrder.SecondaryProduct;

			if (productInOrder.AssignedSize != null)
			{
				// The saved size object itself gets the current menu price, and that same object
				// becomes the assigned size below, so Price uses the new figure. A size the menu
				// no longer offers keeps its stored price.
				var availableSize = _repository.GetSizesForProduct(this.PrimaryProduct).FirstOrDefault(size => size.Id == productInOrder.AssignedSize.Id);

				if (availableSize != null)
				{
					productInOrder.AssignedSize.Price = availableSize.Price;
				}
			}

			var newSizes = productInOrder?.AssignedSize == null
				? new List<ProductSize>()
				: new List<ProductSize>
				{
					productInOrder.AssignedSize
				};
			this.AssignedProductSizes = newSizes;

			this.ProductScale = _repository.GetScaleForProduct(productInOrder.PrimaryProduct);
			this.ProductSizes = _repository.GetSizesForProduct(productInOrder.PrimaryProduct).ToList();
			// Sorted by ascending MenuIndex, so when several sizes are flagged as default, the one
			// with the lowest index is picked below.
			this.ProductSizes.Sort((size, productSize) => size.MenuIndex.CompareTo(productSize.MenuIndex));
			// The menu default is used only when the saved line had no size of its own.
			var defaultSize =  this.ProductSizes.FirstOrDefault(size => size.IsDefaultSize);
			if (defaultSize != null
			    && this.AssignedProductSizes.Count == 0)
			{
				this.AssignedProductSizes = new List<ProductSize>{defaultSize};
			}

			this.Deleted = productInOrder.Deleted;

			// Refreshes the common list against the product's groups, queried with the flag false.
			// HideIfDefaultAmount is refreshed here, which the simple-extra pass above does not
			// do.
			if (this.CommonAssignedModifiers?.Count > 0)
			{
				var productGroups = _repository.GetGroupModifiersForProduct(this.PrimaryProduct, false).SelectMany(group => group.Items);
				foreach (var modifierFixed in productGroups)
				{
					var modifier = this.CommonAssignedModifiers.FirstOrDefault(order => order.Product.Id == modifierFixed.Product.Id);
					if (modifier != null)
					{
						modifier.DefaultAmount = modifierFixed.DefaultAmount;
						modifier.FreeChargeAmount = modifierFixed.FreeChargeAmount;
						modifier.HideIfDefaultAmount = modifierFixed.HideIfDefaultAmount;
					}
				}
			}

			// Per-half groups are read with the flag true, the same query UpdateDefaultModifiers
			// uses when it fills the per-half lists.
			var primaryGroups = _repository.GetGroupModifiersForProduct(this.PrimaryProduct, true);
			if (primaryGroups != null)
			{
				var productGroups = primaryGroups.SelectMany(group => group.Items);
				foreach (var modifierFixed in productGroups)
				{
					var modifier = this.PrimaryAssignedModifiers.FirstOrDefault(order => order.Product.Id == modifierFixed.Product.Id);
					if (modifier != null)
					{
						modifier.DefaultAmount = modifierFixed.DefaultAmount;
						modifier.FreeChargeAmount = modifierFixed.FreeChargeAmount;
						modifier.HideIfDefaultAmount = modifierFixed.HideIfDefaultAmount;
					}
				}
			}

			// Second-half extras are refreshed from the second product's own groups, and only when
			// a second product exists.
			if (this.SecondaryProduct != null)
			{
				var secondaryGroups = _repository.GetGroupModifiersForProduct(this.SecondaryProduct, true);
				if (secondaryGroups != null)
				{
					var productGroups = secondaryGroups.SelectMany(group => group.Items);
					foreach (var modifierFixed in productGroups)
					{
						var modifier = this.SecondaryAssignedModifiers.FirstOrDefault(order => order.Product.Id == modifierFixed.Product.Id);
						if (modifier != null)
						{
							modifier.DefaultAmount = modifierFixed.DefaultAmount;
							modifier.FreeChargeAmount = modifierFixed.FreeChargeAmount;
							modifier.HideIfDefaultAmount = modifierFixed.HideIfDefaultAmount;
						}
					}
				}
			}

			this.ResultSum = productInOrder.ResultSum;
			// Price is a computed getter, so bound views only need this notice to read it again.
			this.RaisePropertyChanged(() => this.Price);
		}
		
		/// <summary>
		/// Null for lines built from a Product. Price then falls back to the product's menu price
		/// when no assigned size has a price.
		/// </summary>
		public ProductInOrder SavedOrderItem { get; set; }
		public decimal OrderItemPrice { get; set; }

		/// <summary>
		/// Resolved in every constructor. Price and UpdateDefaultModifiers query it on each call
		/// and keep no menu data of their own.
		/// </summary>
		private readonly RepositoryService _repository;
		
		/// <summary>
		/// Builds a new line for one unit of a product with no commands attached, so Delete does
		/// nothing for it. A size passed in overrides the menu default. With neither, the line has
		/// no size and Price uses the product's price.
		/// </summary>
		public OrderItem(Product product, ProductSize defaultSize = null)
		{
			_repository = Mvx.IoCProvider.Resolve<RepositoryService>();
			
			this.Id = Guid.NewGuid();
			this.Name = product.Name;
			this.Amount = 1m;
			this.Status = OrderItemStatusInternal.Added;
			this.PrimaryProduct = product;
			this.Course = OrderItemCourseInternal.Default;
			this.PrimaryAssignedModifiers = new List<ModifierInOrder>();
			this.SecondaryAssignedModifiers = new List<ModifierInOrder>();
			this.CommonAssignedModifiers = new List<ModifierInOrder>();
			this.AssignedProductSizes = new List<ProductSize>();
			this.ProductSizes = _repository.GetSizesForProduct(this.PrimaryProduct).ToList();
			this.ProductSizes.Sort((size, productSize) => size.MenuIndex.CompareTo(productSize.MenuIndex));
			if (defaultSize == null)
			{
				defaultSize = this.ProductSizes.FirstOrDefault(size => size.IsDefaultSize);
			}
			if (defaultSize != null
			    && this.AssignedProductSizes.Count == 0)
			{
				this.AssignedProductSizes = new List<ProductSize>{defaultSize};
			}

			// All three flags are true, so every list is filled with the menu's default extras.
			// SecondaryProduct is still null here, so the second-half list stays empty.
			UpdateDefaultModifiers(true, true, true);
			
			this.RaisePropertyChanged(() => this.Price);
			this.ResultSum = null;
		}
		
		/// <summary>
		/// Same as the constructor above, but it keeps the remove and guest commands and always
		/// takes the menu's default size.
		/// </summary>
		public OrderItem(Product product, MvxCommand<OrderDishItemVm> removeOrderItemCommand,
			MvxCommand updateGuestsCommand)
		{
			_repository = Mvx.IoCProvider.Resolve<RepositoryService>();

			UpdateGuestsCommand = updateGuestsCommand;
			
			this.Id = Guid.NewGuid();
			this.Name = product.Name;
			this.Amount = 1m;
			this.Status = OrderItemStatusInternal.Added;
			this.PrimaryProduct = product;
			this.RemoveCommand = removeOrderItemCommand;
			this.Course = OrderItemCourseInternal.Default;
			this.PrimaryAssignedModifiers = new List<ModifierInOrder>();
			this.SecondaryAssignedModifiers = new List<ModifierInOrder>();
			this.CommonAssignedModifiers = new List<ModifierInOrder>();
			this.AssignedProductSizes = new List<ProductSize>();
			this.ProductSizes = _repository.GetSizesForProduct(this.PrimaryProduct).ToList();
			this.ProductSizes.Sort((size, productSize) => size.MenuIndex.CompareTo(productSize.MenuIndex));
			var defaultSize = this.ProductSizes.FirstOrDefault(size => size.IsDefaultSize);
			if (defaultSize != null
			    && this.AssignedProductSizes.Count == 0)
			{
				this.AssignedProductSizes = new List<ProductSize>{defaultSize};
			}

			CommonModifiers = _repository.GetSimpleModifiersForProduct(this.PrimaryProduct, false).ToList();
			CommonModifierGroups = _repository.GetGroupModifiersForProduct(this.PrimaryProduct, false).ToList();
			
			UpdateDefaultModifiers(true, true, true);
			
			this.RaisePropertyChanged(() => this.Price);
			this.ResultSum = null;
		}

		/// <summary>
		/// Assigned once in each constructor: copied from the saved line, or a fresh Guid for a new
		/// one.
		/// </summary>
		public Guid Id;

		/// <summary>
		/// Catalog lists for the whole dish, loaded by UpdateDefaultModifiers and the third
		/// constructor. The restoring constructor leaves them unset.
		/// </summary>
		public List<ModifierGroupFixed> CommonModifierGroups { get; set; }
		public List<ModifierFixed> CommonModifiers { get; set; }
		public bool? HaveGiftPrice { get; set; }
		/// <summary>
		/// Per-half catalog lists, filled by UpdateDefaultModifiers only for products that allow
		/// combining.
		/// </summary>
		public List<ModifierGroupFixed> SplittableModifierGroups { get; set; }
		public List<ModifierFixed> SplittableModifiers { get; set; }
		/// <summary>
		/// Every size the menu offers for the primary product, in MenuIndex order.
		/// </summary>
		public List<ProductSize> ProductSizes { get; set; }
		public MvxCommand UpdateGuestsCommand { get; set; }
		public DateTime? CookingFinishTime { get; set; }
		public DateTime? CookingStartTime { get; set; }
		public DateTime? PrintTime { get; set; }
		public DateTime? ServeTime { get; set; }
		
		private bool _deleted;
		/// <summary>
		/// Copied from the saved line; new lines keep false.
		/// </summary>
		public bool Deleted
		{
			get => _deleted;
			set
			{
				_deleted = value;
				this.RaisePropertyChanged(() => Deleted);
			}
		}
		
		private OrderItemCourseInternal _course;
		public OrderItemCourseInternal Course
		{
			get => _course;
			set
			{
				_course = value;
				this.RaisePropertyChanged(() => Course);
			}
		}
		
		private bool _isAmountActive;
		public bool IsAmountActive
		{
			get => _isAmountActive;
			set
			{
				_isAmountActive = value;
				this.RaisePropertyChanged(() => IsAmountActive);
			}
		}

		public Product SecondaryProduct { get; set; }
		
		public ProductScale ProductScale { get; set; }
		
		/// <summary>
		/// The constructors put at most one size here. Price sums the prices of all entries, while
		/// NameWithSize and the size lookups for extras use only the first. The setter also
		/// notifies NameWithSize, because that text depends on the first size.
		/// </summary>
		private List<ProductSize> _assignedProductSizes;
		public List<ProductSize> AssignedProductSizes
		{
			get => _assignedProductSizes;
			set
			{
				_assignedProductSizes = value;
				this.RaisePropertyChanged(() => AssignedProductSizes);
				this.RaisePropertyChanged(() => NameWithSize);
			}
		}

		private string _nameWithSize;
		public string NameWithSize
		{
			get
			{
				// Rebuilt from the products on every read. For example, primary Margherita, second
				// Pepperoni and size 30 cm give "Margherita + Pepperoni, 30 cm". When the same
				// product is on both halves, its name shows only once.
				_nameWithSize = (SecondaryProduct != null && PrimaryProduct.Id != SecondaryProduct.Id)
					? PrimaryProduct.Name + " + " + SecondaryProduct.Name
					: PrimaryProduct.Name;
				if (AssignedProductSizes.Count > 0)
				{
					_nameWithSize += ", " + AssignedProductSizes.FirstOrDefault()?.Name;
				}
				return _nameWithSize;
			}
			set
			{
				_nameWithSize = value;
				this.RaisePropertyChanged(() => NameWithSize);
			}
		}
		
		/// <summary>
		/// Each read of these properties builds a new command object bound to the private handler.
		/// </summary>
		public MvxCommand<string> SelectCourseCommand =>
			new MvxCommand<string>(SelectCourse);
		public MvxCommand DecreaseAmountCommand =>
			new MvxCommand(DecreaseAmount);
		public MvxCommand IncreaseAmountCommand =>
			new MvxCommand(IncreaseAmount);

		/// <summary>
		/// Set to Added for new lines; restored lines keep the saved status.
		/// </summary>
		public OrderItemStatusInternal Status { get; set; }
		public bool Printed { get; set; }
		
		private string _name;
		public string Name
		{
			get => _name;
			set
			{
				_name = value;
				this.RaisePropertyChanged(() => Name);
			}
		}
		
		private decimal _amount;
		public decimal Amount
		{
			get => _amount;
			set
			{
				_amount = value;
				this.RaisePropertyChanged(() => Amount);
			}
		}
		
		private decimal? _resultSum;
		/// <summary>
		/// Not derived from Price: restored lines keep the stored value and new lines hold null.
		/// </summary>
		public decimal? ResultSum
		{
			get => _resultSum;
			set
			{
				_resultSum = value;
				this.RaisePropertyChanged(() => ResultSum);
			}
		}
		
		/// <summary>
		/// Gives the price of one unit of the line; Amount is not applied. It is recomputed on
		/// every read and queries the repository for each extra that is charged.
		/// </summary>
		public decimal Price
		{
			get
			{
				var totalPrice = 0m;

				var selectedProductSize = AssignedProductSizes.FirstOrDefault();
				var selectedProductSizePrice = AssignedProductSizes.Sum(size => size.Price);
				// A price taken from the sizes wins; when it is zero, a restored line uses its
				// saved price and a new line uses the product price. For example, a size at 450
				// gives a base of 450, while a line with no size restored at 400 gives 400.
				var basePrice = selectedProductSizePrice > 0 ? selectedProductSizePrice : SavedOrderItem != null ? SavedOrderItem.Price : PrimaryProduct.Price;

				// A combined dish costs half of each product. For example, a base of 600 and a
				// second product at 500 give 550 before extras.
				if (SecondaryProduct != null)
				{
					var secondaryPrice = SecondaryProduct.Price;
						
					// The second product's size is matched by the Id of the first assigned size.
					// Without a match, its menu price is used.
					var secondaryProductSize = _repository.GetSizesForProduct(SecondaryProduct)
						.FirstOrDefault(size => selectedProductSize != null && size.Id == selectedProductSize.Id);

					if (secondaryProductSize != null)
					{
						secondaryPrice = secondaryProductSize.Price;
					}
					
					totalPrice = (basePrice / 2m) + (secondaryPrice / 2m);
					// Extras are grouped by group Id, and ungrouped ones share Guid.Empty as their
					// key. The group allowance comes from the per-half groups, and units that are
					// charged cost half, like the dish.
					foreach (var pair in PrimaryAssignedModifiers.GroupBy(order => order.ModifierGroupFixedId)
						.ToDictionary(group => group.Key, group => group.ToList()))
					{
						var modifierGroupFixed = _repository.GetGroupModifiersForProduct(this.PrimaryProduct, true)
							.FirstOrDefault(mfg => mfg.Id == pair.Key);
						var freeCharge = 0;
						if (modifierGroupFixed != null)
						{
							//выставляем кол-во бесплатных (если есть)
							freeCharge = modifierGroupFixed.FreeChargeAmount;
						}

						foreach (var modifierInOrder in pair.Value)
						{
							var amount = 0;
							//если добавленых больше чем кол-во бесплатных
							if (modifierInOrder.Amount > modifierInOrder.FreeChargeAmount)
							{
								//берем добалвенное кол-во минус бесплатное
								amount = modifierInOrder.Amount - modifierInOrder.FreeChargeAmount;
							}
							else
							{
								// When the extra's own free count covers it, the group allowance
								// is taken off instead. For example, 1 unit against an allowance
								// of 2 gives -1, so nothing is charged. An extra outside any group
								// is free here, as on an unsplit dish.
								amount = pair.Key == Guid.Empty ? 0 : freeCharge >= 0 ? modifierInOrder.Amount - freeCharge : modifierInOrder.Amount;
							}

							//проверяем если значение выше 0
							if (amount > 0)
							{
								// An extra priced by size uses its own size with the dish's size
								// Id when that size has a price above zero. Otherwise the extra's
								// own Price is used.
								var productSize = _repository.GetSizesForProduct(modifierInOrder.Product).FirstOrDefault(size =>
									selectedProductSize != null && size.Id == selectedProductSize.Id);

								if (productSize != null && productSize.Price > 0)
								{
									totalPrice += amount * productSize.Price / 2m;
								}
								else
								{
									totalPrice += amount * modifierInOrder.Price / 2m;
								}
							}

							// The allowance shrinks by the units beyond the extra's own free
							// count, or by all its units when its own count covers them. It isn't
							// clamped here. For example, with an allowance of 1, an extra of 3
							// units with none free leaves -2, and a next extra of 1 unit with 1
							// free is then charged for 1 unit.
							freeCharge -= modifierInOrder.Amount - modifierInOrder.FreeChargeAmount > 0
								? modifierInOrder.Amount - modifierInOrder.FreeChargeAmount
								: modifierInOrder.Amount;
						}
					}
					
					// Works like the first-half loop, but the allowances come from the second
					// product's groups.
					foreach (var pair in SecondaryAssignedModifiers.GroupBy(order => order.ModifierGroupFixedId)
						.ToDictionary(group => group.Key, group => group.ToList()))
					{
						var modifierGroupFixed = _repository.GetGroupModifiersForProduct(this.SecondaryProduct, true)
							.FirstOrDefault(mfg => mfg.Id == pair.Key);
						var freeCharge = 0;
						if (modifierGroupFixed != null)
						{
							freeCharge = modifierGroupFixed.FreeChargeAmount;
						}

						foreach (var modifierInOrder in pair.Value)
						{
							var amount = 0;
							if (modifierInOrder.Amount > modifierInOrder.FreeChargeAmount)
							{
								amount = modifierInOrder.Amount - modifierInOrder.FreeChargeAmount;
							}
							else
							{
								amount = pair.Key == Guid.Empty ? 0 : freeCharge >= 0 ? modifierInOrder.Amount - freeCharge : modifierInOrder.Amount;
							}

							if (amount > 0)
							{
								var productSize = _repository.GetSizesForProduct(modifierInOrder.Product).FirstOrDefault(size =>
									selectedProductSize != null && size.Id == selectedProductSize.Id);

								if (productSize != null && productSize.Price > 0)
								{
									totalPrice += amount * productSize.Price / 2m;
								}
								else
								{
									totalPrice += amount * modifierInOrder.Price / 2m;
								}
							}

							freeCharge -= modifierInOrder.Amount - modifierInOrder.FreeChargeAmount > 0
								? modifierInOrder.Amount - modifierInOrder.FreeChargeAmount
								: modifierInOrder.Amount;
						}
					}
				}
				else
				{
					// An undivided dish charges extras at full price, not halved.
					totalPrice = basePrice;
					
					// Extras without a group are charged per unit above their free count. The free
					// count read from the menu wins over the one stored on the extra. For example,
					// 3 units with 1 free at 50 add 100, and fewer units than the free count add
					// nothing.
					foreach (var mod in PrimaryAssignedModifiers.Where(order => order.ModifierGroupFixedId == Guid.Empty))
					{
						var modifierFixed = _repository.GetSimpleModifiersForProduct(this.PrimaryProduct, false)
							.FirstOrDefault(mf => mf.Product.Id == mod.Product.Id);
						var freeChargeCount = mod.Amount - (modifierFixed?.FreeChargeAmount ?? mod.FreeChargeAmount);
						if (freeChargeCount > 0) totalPrice += freeChargeCount * mod.Price;
					}
					
					// Only grouped extras are handled here; ungrouped ones were priced above.
					var dictionaryAssigned = PrimaryAssignedModifiers
						.Where(order => order.ModifierGroupFixedId != Guid.Empty)
						.GroupBy(modifierInOrder => modifierInOrder.ModifierGroupFixedId)
						.ToDictionary(group => group.Key, group => group.ToList());
					if (dictionaryAssigned.Count > 0)
					{
						// Read with the flag false, the same query used to fill an undivided
						// dish's default extras.
						var modifierGroup = _repository.GetGroupModifiersForProduct(this.PrimaryProduct, false);
						foreach (var pair in dictionaryAssigned)
						{
							
							var modifierGroupFixed = modifierGroup?.FirstOrDefault(mfg => mfg.Id == pair.Key);
							var freeCharge = 0;
							if (modifierGroupFixed != null)
							{
								freeCharge = modifierGroupFixed.FreeChargeAmount;
							}

							foreach (var modifierInOrder in pair.Value)
							{
								var amount = 0;
								if (modifierInOrder.Amount > modifierInOrder.FreeChargeAmount)
								{
									// Here the group allowance is taken off even when the extra
									// goes beyond its own free count. For example, an allowance of
									// 2 and an extra of 3 units with none free charge 1 unit. The
									// allowance then drops to 0, so a next extra of 1 unit is
									// charged in full.
									amount = modifierInOrder.Amount - modifierInOrder.FreeChargeAmount - freeCharge;
								}
								else
								{
									amount = freeCharge >= 0 ? modifierInOrder.Amount - freeCharge : modifierInOrder.Amount;
								}

								if (amount > 0)
								{
									var productSize = _repository.GetSizesForProduct(modifierInOrder.Product).FirstOrDefault(size =>
										selectedProductSize != null && size.Id == selectedProductSize.Id);

									if (productSize != null && productSize.Price > 0)
									{
										totalPrice += amount * productSize.Price;
									}
									else
									{
										totalPrice += amount * modifierInOrder.Price;
									}
								}

								freeCharge -= modifierInOrder.Amount - modifierInOrder.FreeChargeAmount > 0
									? modifierInOrder.Amount - modifierInOrder.FreeChargeAmount
									: modifierInOrder.Amount;
								freeCharge = Math.Max(0, freeCharge); //не проваливаемся в отрицательную сумму
							}
						}
					}
				}

				// In either branch, common extras are charged at full price only for units above
				// their default count, and units taken away below the default give no discount.
				// For example, a default of 1 and 3 units at 20 add 40.
				if (CommonAssignedModifiers != null
				    && CommonAssignedModifiers.Count > 0)
				{
					foreach (var modifierInOrder in CommonAssignedModifiers
						.Where(modifierInOrder => modifierInOrder.DefaultAmount != modifierInOrder.Amount))
					{
						var amount = modifierInOrder.Amount - modifierInOrder.DefaultAmount;
						if (amount > 0)
						{
							var productSize = _repository.GetSizesForProduct(modifierInOrder.Product).FirstOrDefault(size =>
								selectedProductSize != null && size.Id == selectedProductSize.Id);

							if (productSize != null && productSize.Price > 0)
							{
								totalPrice += amount * productSize.Price;
							}
							else
							{
								totalPrice += amount * modifierInOrder.Price;
							}
						}
					}
				}

				return totalPrice;
			}
		}
		
		private Product _primaryProduct;
		public Product PrimaryProduct
		{
			get => _primaryProduct;
			set
			{
				_primaryProduct = value;
				this.RaisePropertyChanged(() => PrimaryProduct);
			}
		}
		
		private List<ModifierInOrder> _primaryAssignedModifiers;
		public List<ModifierInOrder> PrimaryAssignedModifiers
		{
			get => _primaryAssignedModifiers;
			set
			{
				_primaryAssignedModifiers = value;
				this.RaisePropertyChanged(() => PrimaryAssignedModifiers);
			}
		}
		
		private string _comment;
		public string Comment
		{
			get => _comment;
			set
			{
				_comment = value;
				this.RaisePropertyChanged(() => Comment);
			}
		}
		
		private List<ModifierInOrder> _secondaryAssignedModifiers;
		public List<ModifierInOrder> SecondaryAssignedModifiers
		{
			get => _secondaryAssignedModifiers;
			set
			{
				_secondaryAssignedModifiers = value;
				this.RaisePropertyChanged(() => SecondaryAssignedModifiers);
			}
		}
		
		private List<ModifierInOrder> _сommonAssignedModifiers;
		public List<ModifierInOrder> CommonAssignedModifiers
		{
			get => _сommonAssignedModifiers;
			set
			{
				_сommonAssignedModifiers = value;
				this.RaisePropertyChanged(() => CommonAssignedModifiers);
			}
		}

		/// <summary>
		/// Rebuilds the chosen lists from the menu defaults. A false flag keeps that list's current
		/// entries, while the catalog lists are reloaded either way and a Price notice is always
		/// raised.
		/// </summary>
		public void UpdateDefaultModifiers(bool needUpdateCommon, bool needUpdatePrimary, bool needUpdateSecondary)
		{
			if (needUpdateCommon)
			{
				// Clear empties the existing list objects in place, so any holder of the same list
				// sees them empty.
				CommonAssignedModifiers?.Clear();
			}
			
			if (needUpdatePrimary)
			{
				PrimaryAssignedModifiers?.Clear();
			}

			if (needUpdateSecondary)
			{
				SecondaryAssignedModifiers?.Clear();
			}

			CommonModifiers = _repository.GetSimpleModifiersForProduct(this.PrimaryProduct, false).ToList();
			CommonModifierGroups = _repository.GetGroupModifiersForProduct(this.PrimaryProduct, false).ToList();
			// Products that allow combining keep common extras apart from per-half extras. Other
			// products put every default extra into the first-half list, when that list is
			// refilled.
			if (PrimaryProduct.AllowProductsCombining)
			{
				if (needUpdateCommon)
				{
					foreach (var modifierFixed in CommonModifiers.Where(mod => mod.DefaultAmount > 0))
					{
						// Simple defaults start at their DefaultAmount and have no group Id. The
						// product price is copied into both Cost and Price.
						CommonAssignedModifiers?.Add(new ModifierInOrder
						{
							Amount = modifierFixed.DefaultAmount,
							AmountIndependentOfParentAmount = modifierFixed.AmountIndependentOfParentAmount,
							Cost = modifierFixed.Product.Price,
							Deleted = false,
							Id = Guid.NewGuid(),
							ModifierGroupFixedId = Guid.Empty,
							Price = modifierFixed.Product.Price,
							Product = modifierFixed.Product,
							DefaultAmount = modifierFixed.DefaultAmount,
							FreeChargeAmount = modifierFixed.FreeChargeAmount,
							HideIfDefaultAmount = modifierFixed.HideIfDefaultAmount
						});
					}

					foreach (var modifierGroupFixed in CommonModifierGroups.Where(group => group.Items.Any(i => i.DefaultAmount > 0)))
					{
						foreach (var modifierFixed in modifierGroupFixed.Items.Where(mod => mod.DefaultAmount > 0))
						{
							// Group items start at one unit, whatever their DefaultAmount. With a
							// default of 2, Price sees 1 minus 2 and charges nothing.
							CommonAssignedModifiers?.Add(new ModifierInOrder
							{
								Amount = 1,
								AmountIndependentOfParentAmount = modifierFixed.AmountIndependentOfParentAmount,
								Cost = modifierFixed.Product.Price,
								Deleted = false,
								Id = Guid.NewGuid(),
								ModifierGroupFixedId = modifierGroupFixed.Id,
								Price = modifierFixed.Product.Price,
								Product = modifierFixed.Product,
								DefaultAmount = modifierFixed.DefaultAmount,
								FreeChargeAmount = modifierFixed.FreeChargeAmount,
								HideIfDefaultAmount = modifierFixed.HideIfDefaultAmount
							});
						}
					}
					RaisePropertyChanged(() => CommonAssignedModifiers);
				}

				// Read with the same query as CommonModifiers, so each default simple extra goes
				// into both the common list and the first-half list when both are refilled.
				SplittableModifiers = _repository.GetSimpleModifiersForProduct(this.PrimaryProduct, false).ToList();
				SplittableModifierGroups = _repository.GetGroupModifiersForProduct(this.PrimaryProduct, true).ToList();
				
				if (needUpdatePrimary)
				{
					foreach (var modifierFixed in SplittableModifiers.Where(mod => mod.DefaultAmount > 0))
					{
						PrimaryAssignedModifiers?.Add(new ModifierInOrder
						{
							Amount = modifierFixed.DefaultAmount,
							AmountIndependentOfParentAmount = modifierFixed.AmountIndependentOfParentAmount,
							Cost = modifierFixed.Product.Price,
							Deleted = false,
							Id = Guid.NewGuid(),
							ModifierGroupFixedId = Guid.Empty,
							Price = modifierFixed.Product.Price,
							Product = modifierFixed.Product,
							DefaultAmount = modifierFixed.DefaultAmount,
							FreeChargeAmount = modifierFixed.FreeChargeAmount,
							HideIfDefaultAmount = modifierFixed.HideIfDefaultAmount
						});
					}

					foreach (var modifierGroupFixed in SplittableModifierGroups.Where(group => group.Items.Any(i => i.DefaultAmount > 0)))
					{
						foreach (var modifierFixed in modifierGroupFixed.Items.Where(mod => mod.DefaultAmount > 0))
						{
							PrimaryAssignedModifiers?.Add(new ModifierInOrder
							{
								Amount = 1,
								AmountIndependentOfParentAmount = modifierFixed.AmountIndependentOfParentAmount,
								Cost = modifierFixed.Product.Price,
								Deleted = false,
								Id = Guid.NewGuid(),
								ModifierGroupFixedId = modifierGroupFixed.Id,
								Price = modifierFixed.Product.Price,
								Product = modifierFixed.Product,
								DefaultAmount = modifierFixed.DefaultAmount,
								FreeChargeAmount = modifierFixed.FreeChargeAmount,
								HideIfDefaultAmount = modifierFixed.HideIfDefaultAmount
							});
						}
					}
					RaisePropertyChanged(() => PrimaryAssignedModifiers);
				}

				// With no second product, the second-half list stays empty if it was cleared
				// above.
				if (SecondaryProduct != null)
				{
					var allSecondarySimpleMods = _repository.GetSimpleModifiersForProduct(this.SecondaryProduct, false).ToList();
					var allSecondaryGroupMods = _repository.GetGroupModifiersForProduct(this.SecondaryProduct, true).ToList();
					
					if (needUpdateSecondary)
					{
						foreach (var modifierFixed in allSecondarySimpleMods.Where(mod => mod.DefaultAmount > 0))
						{
							SecondaryAssignedModifiers?.Add(new ModifierInOrder
							{
								Amount = modifierFixed.DefaultAmount,
								AmountIndependentOfParentAmount = modifierFixed.AmountIndependentOfParentAmount,
								Cost = modifierFixed.Product.Price,
								Deleted = false,
								Id = Guid.NewGuid(),
								ModifierGroupFixedId = Guid.Empty,
								Price = modifierFixed.Product.Price,
								Product = modifierFixed.Product,
								DefaultAmount = modifierFixed.DefaultAmount,
								FreeChargeAmount = modifierFixed.FreeChargeAmount,
								HideIfDefaultAmount = modifierFixed.HideIfDefaultAmount
							});
						}

						foreach (var modifierGroupFixed in allSecondaryGroupMods.Where(group => group.Items.Any(i => i.DefaultAmount > 0)))
						{
							foreach (var modifierFixed in modifierGroupFixed.Items.Where(mod => mod.DefaultAmount > 0))
							{
								SecondaryAssignedModifiers?.Add(new ModifierInOrder
								{
									Amount = 1,
									AmountIndependentOfParentAmount = modifierFixed.AmountIndependentOfParentAmount,
									Cost = modifierFixed.Product.Price,
									Deleted = false,
									Id = Guid.NewGuid(),
									ModifierGroupFixedId = modifierGroupFixed.Id,
									Price = modifierFixed.Product.Price,
									Product = modifierFixed.Product,
									DefaultAmount = modifierFixed.DefaultAmount,
									FreeChargeAmount = modifierFixed.FreeChargeAmount,
									HideIfDefaultAmount = modifierFixed.HideIfDefaultAmount
								});
							}
						}
						RaisePropertyChanged(() => SecondaryAssignedModifiers);
					}
				}
			}
			else if (needUpdatePrimary)
			{
				// Here group items start at their DefaultAmount, unlike in the combining branch.
				// Every default goes into the first-half list, which Price reads in its undivided
				// branch.
				foreach (var modifierFixed in CommonModifiers.Where(mod => mod.DefaultAmount > 0))
				{
					PrimaryAssignedModifiers?.Add(new ModifierInOrder
					{
						Amount = modifierFixed.DefaultAmount,
						AmountIndependentOfParentAmount = modifierFixed.AmountIndependentOfParentAmount,
						Cost = modifierFixed.Product.Price,
						Deleted = false,
						Id = Guid.NewGuid(),
						ModifierGroupFixedId = Guid.Empty,
						Price = modifierFixed.Product.Price,
						Product = modifierFixed.Product,
						DefaultAmount = modifierFixed.DefaultAmount,
						FreeChargeAmount = modifierFixed.FreeChargeAmount,
						HideIfDefaultAmount = modifierFixed.HideIfDefaultAmount
					});
				}

				foreach (var modifierGroupFixed in CommonModifierGroups.Where(group => group.Items.Any(i => i.DefaultAmount > 0)))
				{
					foreach (var modifierFixed in modifierGroupFixed.Items.Where(mod => mod.DefaultAmount > 0))
					{
						PrimaryAssignedModifiers?.Add(new ModifierInOrder
						{
							Amount = modifierFixed.DefaultAmount,
							AmountIndependentOfParentAmount = modifierFixed.AmountIndependentOfParentAmount,
							Cost = modifierFixed.Product.Price,
							Deleted = false,
							Id = Guid.NewGuid(),
							ModifierGroupFixedId = modifierGroupFixed.Id,
							Price = modifierFixed.Product.Price,
							Product = modifierFixed.Product,
							DefaultAmount = modifierFixed.DefaultAmount,
							FreeChargeAmount = modifierFixed.FreeChargeAmount,
							HideIfDefaultAmount = modifierFixed.HideIfDefaultAmount
						});
					}
				}
				
				RaisePropertyChanged(() => PrimaryAssignedModifiers);
			}
			
			// Raised whether or not any list was refilled.
			RaisePropertyChanged(() => Price);
		}
		
		/// <summary>
		/// Subtracts one only while Amount is above 1; at 1 or below, the command does nothing.
		/// </summary>
		private void DecreaseAmount()
		{
			if (Amount > 1)
			{
				Amount -= 1;
			}
		}
		
		private void IncreaseAmount()
		{
			// No upper limit is applied.
			Amount += 1;
		}
		
		/// <summary>
		/// Exact, case-sensitive match on the parameter from the view. Any other string, null
		/// included, sets the default course.
		/// </summary>
		private void SelectCourse(string arg)
		{
			if (arg == "vip")
			{
				Course = OrderItemCourseInternal.Vip;
			}
			else if (arg == "4")
			{
				Course = OrderItemCourseInternal.Fourth;
			}
			else if (arg == "2")
			{
				Course = OrderItemCourseInternal.Second;
			}
			else if (arg == "3")
			{
				Course = OrderItemCourseInternal.Third;
			}
			else
			{
				Course = OrderItemCourseInternal.Default;
			}
		}

		/// <summary>
		/// Passes the given view model item to the command supplied at construction. Lines built
		/// without a command ignore the call.
		/// </summary>
		public void Delete(OrderDishItemVm orderItemViewModel)
		{
			RemoveCommand?.Execute(orderItemViewModel);
		}
		
		public MvxCommand<OrderDishItemVm> RemoveCommand;
	}
}
