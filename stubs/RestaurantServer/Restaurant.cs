// Stand-in for the restaurant's server: its state, kept in memory, and the rules the app relies on
// (sessions, orders and their lines, the kitchen, the bill, payment, loyalty). Every answer is
// computed from this state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MinoNia.Shared.Dto;
using MinoNia.Shared.Enums;

namespace RestaurantServer
{
    public class Restaurant
    {
        private readonly Seed _seed;
        private readonly string _billFolder;
        private readonly List<Order> _orders = new List<Order>();
        private readonly Dictionary<Guid, Dictionary<Guid, decimal>> _payments = new Dictionary<Guid, Dictionary<Guid, decimal>>();
        private readonly Dictionary<Guid, LoyaltyGuest> _guestOfOrder = new Dictionary<Guid, LoyaltyGuest>();
        private readonly Dictionary<string, string> _pushTokens = new Dictionary<string, string>();
        private readonly object _lock = new object();

        public Restaurant(Seed seed, string billFolder)
        {
            _seed = seed;
            _billFolder = billFolder;
        }

        public TerminalInfo Terminal => _seed.Terminal;

        public Menu Menu
        {
            get { lock (_lock) return _seed.Menu; }
        }

        public bool ShiftOpen
        {
            get { lock (_lock) return _seed.ShiftOpen; }
            set { lock (_lock) _seed.ShiftOpen = value; }
        }

        public string PluginVersion
        {
            get { lock (_lock) return _seed.PluginVersion; }
            set { lock (_lock) _seed.PluginVersion = value; }
        }

        /// <summary>A changed menu gets a new revision, so devices holding the old one reload it.</summary>
        public int BumpMenuRevision()
        {
            lock (_lock)
            {
                _seed.Menu.Created = DateTime.Now;
                return ++_seed.Menu.Revision;
            }
        }

        public IReadOnlyDictionary<string, string> PushTokens
        {
            get { lock (_lock) return new Dictionary<string, string>(_pushTokens); }
        }

        public void RegisterPush(string waiterId, string token, bool register)
        {
            lock (_lock)
            {
                if (register) _pushTokens[waiterId] = token;
                else _pushTokens.Remove(waiterId);
            }
        }

        #region Session

        public AuthenticateResult Authenticate(string pin)
        {
            lock (_lock)
            {
                var waiter = _seed.Waiters.FirstOrDefault(w => w.Pin == pin);
                if (waiter == null) return new AuthenticateResult { Status = AuthenticateStatus.Fail };
                waiter.Status = AuthenticateStatus.Success;
                waiter.IsSessionOpen = _seed.ShiftOpen;
                waiter.PluginVersion = _seed.PluginVersion;
                waiter.RestoId = _seed.Terminal.RestaurantId.ToString();
                waiter.RestoName = _seed.Terminal.RestaurantName;
                return waiter;
            }
        }

        private AuthenticateResult ByPin(string pin) => _seed.Waiters.FirstOrDefault(w => w.Pin == pin);
        private AuthenticateResult ByToken(string token) => _seed.Waiters.FirstOrDefault(w => w.Token == token);

        private Table FindTable(Guid tableId) =>
            _seed.Waiters.SelectMany(w => w.Sections).SelectMany(s => s.Tables).FirstOrDefault(t => t.Id == tableId);

        #endregion

        #region Orders list and loading

        public MainViewDataDto MainView(Guid waiterId)
        {
            lock (_lock)
            {
                var favourites = _seed.Favourites != null && _seed.Favourites.TryGetValue(waiterId, out var ids) ? ids : new List<Guid>();
                return new MainViewDataDto
                {
                    OrderShortsAndPostions = new ShotOrdersAndPostions
                    {
                        OrderShots = _orders.Where(IsOpen).Select(Short).ToList(),
                        Positions = favourites.Select(id => new WaieterPreferPosition { Table = FindTable(id) }).ToList()
                    }
                };
            }
        }

        private static bool IsOpen(Order order) => order.Status == OrderStatusInternal.New || order.Status == OrderStatusInternal.Bill;

        private OrderShort Short(Order order)
        {
            var waiter = _seed.Waiters.First(w => w.UserId == order.WaiterId);
            var lines = Lines(order).Where(l => !l.Deleted).ToList();
            return new OrderShort
            {
                Id = order.Id,
                Number = order.Number,
                Table = order.Table,
                Waiter = new User { Id = waiter.UserId, Name = waiter.Name },
                OpenTime = order.OpenTime,
                ResultSum = order.ResultSum,
                Status = order.Status,
                StatusVisual = Visual(order, lines),
                DishesNames = lines.Select(l => l.PrimaryProduct.Name)
                    .Concat(order.Guests.SelectMany(g => g.Combos ?? new List<ComboInOrder>()).Select(c => c.Name)).ToList(),
                GuestsCount = order.GuestCount,
                HasClient = order.Clients?.Count > 0
            };
        }

        /// <summary>The visual status, in the order of priority the tables page colours by.</summary>
        private OrderStatusVisual Visual(Order order, List<ProductInOrder> lines)
        {
            if (order.Status == OrderStatusInternal.Bill) return OrderStatusVisual.AwaitPayment;
            if (_payments.TryGetValue(order.Id, out var paid) && paid.Values.Sum() > 0) return OrderStatusVisual.Prepaid;
            if (lines.Any(l => l.Status == OrderItemStatusInternal.CookingCompleted)) return OrderStatusVisual.HasCompletedProducts;
            if (lines.Any(l => l.Status == OrderItemStatusInternal.Added)) return OrderStatusVisual.HasNotPrintedProducts;
            if (lines.Count > 0 && lines.All(l => l.Status == OrderItemStatusInternal.Served)) return OrderStatusVisual.AllProductsServed;
            return OrderStatusVisual.AllProductsPrinted;
        }

        /// <summary>Every line of the order: plain lines and the lines inside combos.</summary>
        private static IEnumerable<ProductInOrder> Lines(Order order) =>
            order.Guests.SelectMany(g => (g.Products ?? new List<ProductInOrder>())
                .Concat((g.Combos ?? new List<ComboInOrder>()).SelectMany(c => c.Skeleton.Values)));

        public LoadOrderDto Load(Guid orderId, string token, string menuRevision)
        {
            lock (_lock)
            {
                if (ByToken(token) == null) return new LoadOrderDto { ErrorMessage = nameof(FrontErrors.AccessDenied) };
                var order = _orders.FirstOrDefault(o => o.Id == orderId && IsOpen(o));
                return order == null ? null : Loaded(order, menuRevision);
            }
        }

        /// <summary>
        /// Card on enter: the open order of the card's guest, or a new one for that guest at the
        /// waiter's first table.
        /// </summary>
        public LoadOrderDto LoadByCard(string token, string cardNumber, string menuRevision)
        {
            lock (_lock)
            {
                var waiter = ByToken(token);
                if (waiter == null) return new LoadOrderDto { ErrorMessage = nameof(FrontErrors.AccessDenied) };
                var guest = _seed.Guests.FirstOrDefault(g => string.Equals(g.Client.CardNumber, cardNumber, StringComparison.OrdinalIgnoreCase));
                if (guest == null) return new LoadOrderDto { ErrorMessage = nameof(FrontErrors.GuestNotFound) };
                var order = _orders.FirstOrDefault(o => IsOpen(o) && _guestOfOrder.TryGetValue(o.Id, out var g) && g == guest);
                if (order == null)
                {
                    order = NewOrder(waiter, waiter.Sections.First().Tables.First(), 1, null,
                        new Guest { Id = Guid.NewGuid(), Name = guest.Client.Name });
                    Attach(order, guest);
                }
                return Loaded(order, menuRevision);
            }
        }

        private LoadOrderDto Loaded(Order order, string menuRevision) => new LoadOrderDto
        {
            Order = order,
            Stoplist = _seed.Stoplist,
            ServiceInfo = new ServiceInfo { NeedUpdateMenu = !int.TryParse(menuRevision, out var revision) || revision < _seed.Menu.Revision },
            Loyalty = new OrderLoyalty(_seed.OrderLoyalty)
        };

        public QuickEditingSessionResult Create(string pin, string token, SaveOrderDto session, string menuRevision)
        {
            lock (_lock)
            {
                var waiter = ByPin(pin);
                if (waiter == null || waiter.Token != token)
                    return new QuickEditingSessionResult { Messages = new List<string> { nameof(FrontErrors.AccessDenied) } };
                if (!_seed.ShiftOpen)
                    return new QuickEditingSessionResult { Messages = new List<string> { nameof(FrontErrors.WaiterShiftIsClosed) } };
                var table = FindTable(session.Original.Table.Id);
                var guests = session.Changed.Guests.Select(g => new Guest { Id = g.Id, Name = g.Name }).ToArray();
                var order = NewOrder(waiter, table, session.Original.GuestCount, session.Original.OrderType, guests);
                var loaded = Loaded(order, menuRevision);
                return new QuickEditingSessionResult { Order = loaded.Order, Stoplist = loaded.Stoplist, ServiceInfo = loaded.ServiceInfo, Loyalty = loaded.Loyalty };
            }
        }

        private Order NewOrder(AuthenticateResult waiter, Table table, int guestCount, OrderTypeDto orderType, params Guest[] guests)
        {
            var order = new Order
            {
                Id = Guid.NewGuid(),
                Number = _orders.Count + 1,
                Revision = 1,
                Status = OrderStatusInternal.New,
                OpenTime = DateTime.Now,
                WaiterId = waiter.UserId,
                Table = table,
                GuestCount = guestCount,
                OrderType = orderType,
                Guests = guests.ToList(),
                Clients = new List<Client>()
            };
            _orders.Add(order);
            return order;
        }

        /// <summary>Only an order with no lines is deleted.</summary>
        public bool Delete(string pin, Guid orderId)
        {
            lock (_lock)
            {
                var order = _orders.FirstOrDefault(o => o.Id == orderId);
                if (ByPin(pin) == null || order == null || order.Status != OrderStatusInternal.New || Lines(order).Any()) return false;
                order.Status = OrderStatusInternal.Deleted;
                return true;
            }
        }

        #endregion

        #region Saving

        public EditingSessionResult Save(string pin, SaveOrderDto session)
        {
            lock (_lock)
            {
                EditingSessionResult Refused(FrontErrors error) => new EditingSessionResult { Messages = new List<string> { error.ToString() } };
                if (ByPin(pin) == null) return Refused(FrontErrors.AccessDenied);
                var order = _orders.FirstOrDefault(o => o.Id == session.Changed.Id);
                if (order == null || order.Status == OrderStatusInternal.Deleted) return Refused(FrontErrors.OrderWasDeleted);
                if (session.Original.Revision != order.Revision) return Refused(FrontErrors.OrderWasChanged);

                var stored = Lines(order).ToDictionary(l => l.Id);
                var sent = (session.Changed.Products ?? new List<SavedOrderProduct>())
                    .Concat((session.Changed.Combos ?? new List<AssignedCombo>()).SelectMany(c => c.Skeleton.Values)).ToList();
                var removed = stored.Values.Where(l => sent.All(s => s.Id != l.Id)).ToList();
                var linesChanged = removed.Count > 0 || sent.Any(s => !stored.ContainsKey(s.Id));
                if (removed.Any(l => l.Status != OrderItemStatusInternal.Added) || (order.Status != OrderStatusInternal.New && linesChanged))
                    return Refused(FrontErrors.AccessDenied);

                var guests = session.Changed.Guests.Select(g => new Guest
                {
                    Id = g.Id,
                    Name = g.Name,
                    Products = new List<ProductInOrder>(),
                    Combos = new List<ComboInOrder>()
                }).ToDictionary(g => g.Id);
                foreach (var line in session.Changed.Products ?? new List<SavedOrderProduct>())
                    guests[line.GuestId].Products.Add(Line(line, stored.GetValueOrDefault(line.Id)));
                foreach (var combo in session.Changed.Combos ?? new List<AssignedCombo>())
                    guests[combo.GuestId].Combos.Add(new ComboInOrder
                    {
                        Id = combo.Id,
                        ItemId = combo.ItemId,
                        GuestId = combo.GuestId,
                        Name = combo.Name,
                        SourceActionId = combo.SourceActionId,
                        Amount = combo.Amount,
                        Price = combo.Price,
                        Skeleton = combo.Skeleton.ToDictionary(pair => pair.Key, pair => Line(pair.Value, stored.GetValueOrDefault(pair.Value.Id)))
                    });
                order.Guests = guests.Values.ToList();
                if (session.Original.OrderType != null) order.OrderType = session.Original.OrderType;

                var now = DateTime.Now;
                foreach (var pair in sent.Join(Lines(order), s => s.Id, l => l.Id, (s, l) => (s, l)))
                    if (pair.l.Status == OrderItemStatusInternal.Added && (pair.s.NeedPrint || session.NeedToPrintBillCheque))
                        SendToKitchen(pair.l, now);

                Recompute(order);
                var result = new EditingSessionResult { Result = Response.SaveOk };
                if (session.NeedToPrintBillCheque)
                {
                    order.BillTime = now;
                    order.Status = OrderStatusInternal.Bill;
                    var bill = PrintBill(order, session);
                    if (session.MobilePrintAvaliable)
                        result.MobilePrinted = new MobilePrintedObejct { CodePage = 7, PrintedString = string.Join("\n", bill) };
                }
                order.Revision++;
                return result;
            }
        }

        /// <summary>
        /// A line as the client sent it, over the stored one: the status and kitchen times stay
        /// the server's; a new line is Added.
        /// </summary>
        private ProductInOrder Line(SavedOrderProduct sent, ProductInOrder stored)
        {
            var product = Product(sent.ProductId);
            var size = sent.ProductSizes?.FirstOrDefault();
            var line = stored ?? new ProductInOrder { Id = sent.Id, Status = OrderItemStatusInternal.Added };
            line.PrimaryProduct = product;
            line.Amount = sent.Amount;
            line.AssignedSize = size;
            line.Price = size?.Price > 0 ? size.Price : product.Price;
            line.Course = sent.Course;
            line.Comment = string.IsNullOrEmpty(sent.Comment) ? null : new ProductInOrderComment { Comment = sent.Comment };
            line.PrimaryAssignedModifiers = Modifiers(sent.Modifiers);
            line.CommonAssignedModifiers = Modifiers(sent.CommonModifiers);
            line.SecondaryProduct = sent.SecondaryProduct == null ? null : Product(sent.SecondaryProduct.ProductId);
            line.SecondaryAssignedModifiers = Modifiers(sent.SecondaryProduct?.Modifiers);
            return line;
        }

        private List<ModifierInOrder> Modifiers(List<SavedProductModifier> sent) =>
            (sent ?? new List<SavedProductModifier>()).Select(m =>
            {
                var product = _seed.Menu.ProductsForSimpleModifiers[m.SimpleId];
                return new ModifierInOrder
                {
                    Id = m.Id,
                    Product = product,
                    Price = product.Price,
                    Amount = m.Amount,
                    AmountIndependentOfParentAmount = m.AmountIndependentOfParentAmount,
                    ModifierGroupFixedId = m.GroupId
                };
            }).ToList();

        private Product Product(Guid id) => _seed.AllProducts().First(p => p.Id == id);

        /// <summary>
        /// The kitchen takes a line: a first-course line starts cooking at once, a line of
        /// another course waits until the waiter fires it.
        /// </summary>
        private static void SendToKitchen(ProductInOrder line, DateTime now)
        {
            line.Status = line.Course == OrderItemCourseInternal.Default ? OrderItemStatusInternal.CookingStarted : OrderItemStatusInternal.PrintedNotCooking;
            line.PrintTime = now;
            line.CookingStartTime = now;
        }

        private void Recompute(Order order)
        {
            var lines = order.Guests.SelectMany(g => g.Products).Where(l => !l.Deleted).Sum(l => l.Amount * Prices.Line(l, _seed.Menu));
            var combos = order.Guests.SelectMany(g => g.Combos).Sum(c => c.Amount * c.Price);
            order.FullSum = lines + combos;
            order.ResultSum = order.FullSum;
        }

        /// <summary>
        /// The guest bill: written as text to a file in the server's bill folder, one file per
        /// order, as wide as the printer the app names (the phone's own printer when it can print).
        /// </summary>
        private List<string> PrintBill(Order order, SaveOrderDto session)
        {
            var width = !session.MobilePrintAvaliable && int.TryParse(session.PrinterIpAddress?.Split(':').ElementAtOrDefault(2), out var chars) ? chars
                : int.TryParse(session.BluetoothPrinterChartersPerLine, out chars) ? chars : 32;
            string Row(string left, string right) => left.PadRight(Math.Max(width - right.Length, left.Length + 1)) + right;
            var text = new List<string> { _seed.Terminal.RestaurantName, $"Order {order.Number}, table {order.Table.Number}", new string('-', width) };
            foreach (var line in order.Guests.SelectMany(g => g.Products).Where(l => !l.Deleted))
                text.Add(Row($"{line.Amount:0.###} x {line.PrimaryProduct.Name}", (line.Amount * Prices.Line(line, _seed.Menu)).ToString("0.00")));
            foreach (var combo in order.Guests.SelectMany(g => g.Combos))
                text.Add(Row($"{combo.Amount} x {combo.Name}", (combo.Amount * combo.Price).ToString("0.00")));
            text.Add(new string('-', width));
            text.Add(Row("Total", order.ResultSum.ToString("0.00")));
            Directory.CreateDirectory(_billFolder);
            File.WriteAllLines(Path.Combine(_billFolder, $"bill-{order.Number}.txt"), text);
            return text;
        }

        #endregion

        #region Kitchen and serving

        private Order Open(string pin, Guid orderId) =>
            ByPin(pin) == null ? null : _orders.FirstOrDefault(o => o.Id == orderId && IsOpen(o));

        private void Change(Order order, IEnumerable<Guid> lineIds, Func<ProductInOrder, bool> when, Action<ProductInOrder> change)
        {
            if (order == null) return;
            var ids = lineIds?.ToHashSet();
            foreach (var line in Lines(order).Where(l => (ids == null || ids.Contains(l.Id)) && when(l)))
                change(line);
        }

        /// <summary>Fires a course (all guests) or one line: waiting lines start cooking.</summary>
        public void Cook(string pin, Guid orderId, OrderItemCourseInternal? course, Guid? lineId)
        {
            lock (_lock)
                Change(Open(pin, orderId), lineId == null ? null : new[] { lineId.Value },
                    l => l.Status == OrderItemStatusInternal.PrintedNotCooking && (course == null || l.Course == course),
                    l => { l.Status = OrderItemStatusInternal.CookingStarted; l.CookingStartTime = DateTime.Now; });
        }

        public void Serve(string pin, Guid orderId, IEnumerable<Guid> lineIds, bool serve)
        {
            lock (_lock)
                Change(Open(pin, orderId), lineIds,
                    l => serve ? l.Status == OrderItemStatusInternal.CookingStarted || l.Status == OrderItemStatusInternal.CookingCompleted
                               : l.Status == OrderItemStatusInternal.Served,
                    l =>
                    {
                        l.Status = serve ? OrderItemStatusInternal.Served : OrderItemStatusInternal.CookingCompleted;
                        l.ServeTime = serve ? DateTime.Now : (DateTime?)null;
                    });
        }

        /// <summary>The kitchen's step: every line of the order that is cooking is ready.</summary>
        public int KitchenReady(Guid orderId)
        {
            lock (_lock)
            {
                var ready = 0;
                Change(_orders.FirstOrDefault(o => o.Id == orderId), null, l => l.Status == OrderItemStatusInternal.CookingStarted,
                    l => { l.Status = OrderItemStatusInternal.CookingCompleted; l.CookingFinishTime = DateTime.Now; ready++; });
                return ready;
            }
        }

        #endregion

        #region Loyalty

        public string Checkin(string pin, Guid orderId, string scannedValue)
        {
            lock (_lock)
            {
                var order = Open(pin, orderId);
                if (order == null) return nameof(FrontErrors.OrderWasDeleted);
                var guest = _seed.Guests.FirstOrDefault(g => g.Code == scannedValue?.Trim() || g.Client.CardNumber == scannedValue?.Trim());
                if (guest == null) return nameof(FrontErrors.GuestNotFound);
                Attach(order, guest);
                order.Revision++;
                return null;
            }
        }

        private void Attach(Order order, LoyaltyGuest guest)
        {
            order.Clients = new List<Client> { guest.Client };
            _guestOfOrder[order.Id] = guest;
        }

        public BraratroWaiterLoyaltyResult Loyalty(string pin, Guid orderId)
        {
            lock (_lock)
            {
                var order = Open(pin, orderId);
                if (order == null || !_guestOfOrder.TryGetValue(order.Id, out var guest))
                    return new BraratroWaiterLoyaltyResult(nameof(FrontErrors.GuestNotFound));
                return new BraratroWaiterLoyaltyResult(guest.Loyalty, guest.Wallets);
            }
        }

        public string Uncheckin(string pin, Guid orderId)
        {
            lock (_lock)
            {
                var order = Open(pin, orderId);
                if (order == null || !_guestOfOrder.Remove(order.Id)) return nameof(FrontErrors.GuestNotFound);
                order.Clients = new List<Client>();
                order.Revision++;
                return null;
            }
        }

        /// <summary>A LoyaltyPlant code is accepted once, for an open order.</summary>
        public LoyaltyPlantResponse LoyaltyPlant(LoyaltyPlantRequest request)
        {
            lock (_lock)
            {
                var order = _orders.FirstOrDefault(o => o.Id == request.OrderId && IsOpen(o));
                if (order == null) return new LoyaltyPlantResponse { Accepted = false, Message = "the order is not open" };
                if (request.QrCode == null || !_seed.LoyaltyPlantCodes.Remove(request.QrCode, out var points))
                    return new LoyaltyPlantResponse { Accepted = false, Message = $"code '{request.QrCode}' is unknown or already used" };
                return new LoyaltyPlantResponse { Accepted = true, Message = $"{points} points added to order {order.Number}" };
            }
        }

        #endregion

        #region Payment

        public OrderForPaymentDto PaymentData(Guid orderId, string token)
        {
            lock (_lock)
            {
                var order = _orders.FirstOrDefault(o => o.Id == orderId && IsOpen(o));
                if (ByToken(token) == null || order == null) return new OrderForPaymentDto { ErrorMessage = nameof(FrontErrors.OrderWasDeleted) };
                var assigned = _payments.GetValueOrDefault(orderId) ?? new Dictionary<Guid, decimal>();
                return new OrderForPaymentDto
                {
                    PaymentItems = _seed.PaymentTypes.Select(t => new PaymentTypeDto(t.Id, t.Name, t.Kind) { Sum = assigned.GetValueOrDefault(t.Id) }).ToList()
                };
            }
        }

        public string SavePayments(OrderPaymentItemsRequest request)
        {
            lock (_lock)
            {
                var order = _orders.FirstOrDefault(o => o.Id == request.OrderId && IsOpen(o));
                if (order == null) return nameof(FrontErrors.OrderWasDeleted);
                if (request.AddedPayments.Any(p => _seed.PaymentTypes.All(t => t.Id != p.PaymentType)))
                    return nameof(FrontErrors.UnsupportedPaymentItemsInOrder);
                _payments[order.Id] = request.AddedPayments.GroupBy(p => p.PaymentType).ToDictionary(g => g.Key, g => g.Sum(p => p.Amount));
                return null;
            }
        }

        /// <summary>Payments covering what is due close the order; more is change.</summary>
        public string Pay(string pin, OrderPaymentItemsRequest request)
        {
            lock (_lock)
            {
                if (ByPin(pin) == null) return nameof(FrontErrors.AccessDenied);
                var error = SavePayments(request);
                if (error != null) return error;
                var order = _orders.First(o => o.Id == request.OrderId);
                if (_payments[order.Id].Values.Sum() < order.ResultSum)
                    return $"Payments of {_payments[order.Id].Values.Sum():0.00} do not cover {order.ResultSum:0.00}";
                order.Status = OrderStatusInternal.Closed;
                // Card-5 payments are taken from the linked guest's wallet of that payment type.
                if (_guestOfOrder.TryGetValue(order.Id, out var guest))
                    foreach (var wallet in Card5Wallets(guest).Where(w => _payments[order.Id].ContainsKey(w.Id)))
                        wallet.Balance -= _payments[order.Id][wallet.Id];
                return null;
            }
        }

        /// <summary>Card-5 limits: the balances of the guest's wallets that are card-5 payment types.</summary>
        public PaymentLimitsResponse Limits(Guid orderId)
        {
            lock (_lock)
            {
                if (!_guestOfOrder.TryGetValue(orderId, out var guest)) return null;
                var wallets = Card5Wallets(guest).ToList();
                return new PaymentLimitsResponse
                {
                    BonusPaymentTypeId = wallets.ElementAtOrDefault(0)?.Id ?? Guid.Empty,
                    BonusSum = wallets.ElementAtOrDefault(0)?.Balance ?? 0,
                    DepositPaymentTypeId = wallets.ElementAtOrDefault(1)?.Id ?? Guid.Empty,
                    DepositSum = wallets.ElementAtOrDefault(1)?.Balance ?? 0
                };
            }
        }

        /// <summary>The guest's wallets that are card-5 payment types.</summary>
        private IEnumerable<ClientWalletDto> Card5Wallets(LoyaltyGuest guest)
        {
            var card5 = _seed.PaymentTypes.Where(t => t.Kind == PaymentTypeDto.PaymentTypeKind.BraratroCard5).Select(t => t.Id).ToHashSet();
            return guest.Wallets.Where(w => card5.Contains(w.Id));
        }

        #endregion
    }
}
