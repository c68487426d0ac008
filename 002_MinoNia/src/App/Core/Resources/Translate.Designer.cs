namespace MinoNia.App.Core.Resources {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Translate {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Translate() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MinoNia.App.Core.Resources.Translate", typeof(Translate).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string AgentLogin {
            get {
                return ResourceManager.GetString("AgentLogin", resourceCulture);
            }
        }
        
        public static string all_orders {
            get {
                return ResourceManager.GetString("all_orders", resourceCulture);
            }
        }
        
        public static string AppPin {
            get {
                return ResourceManager.GetString("AppPin", resourceCulture);
            }
        }
        
        public static string available {
            get {
                return ResourceManager.GetString("available", resourceCulture);
            }
        }
        
        public static string back {
            get {
                return ResourceManager.GetString("back", resourceCulture);
            }
        }
        
        public static string bill_chequie {
            get {
                return ResourceManager.GetString("bill_chequie", resourceCulture);
            }
        }
        
        public static string birthdate {
            get {
                return ResourceManager.GetString("birthdate", resourceCulture);
            }
        }
        
        public static string by {
            get {
                return ResourceManager.GetString("by", resourceCulture);
            }
        }
        
        public static string can_not_be_unbinded {
            get {
                return ResourceManager.GetString("can_not_be_unbinded", resourceCulture);
            }
        }
        
        public static string cancel {
            get {
                return ResourceManager.GetString("cancel", resourceCulture);
            }
        }
        
        public static string cant_remove_only_one_guest {
            get {
                return ResourceManager.GetString("cant_remove_only_one_guest", resourceCulture);
            }
        }
        
        public static string cant_send_logs {
            get {
                return ResourceManager.GetString("cant_send_logs", resourceCulture);
            }
        }
        
        public static string change {
            get {
                return ResourceManager.GetString("change", resourceCulture);
            }
        }
        
        public static string change_connection {
            get {
                return ResourceManager.GetString("change_connection", resourceCulture);
            }
        }
        
        public static string characters_per_line {
            get {
                return ResourceManager.GetString("characters_per_line", resourceCulture);
            }
        }
        
        public static string chars_per_line {
            get {
                return ResourceManager.GetString("chars_per_line", resourceCulture);
            }
        }
        
        public static string check {
            get {
                return ResourceManager.GetString("check", resourceCulture);
            }
        }
        
        public static string check_quick_menu_settings {
            get {
                return ResourceManager.GetString("check_quick_menu_settings", resourceCulture);
            }
        }
        
        public static string checkin_guest {
            get {
                return ResourceManager.GetString("checkin_guest", resourceCulture);
            }
        }
        
        public static string checkin_name {
            get {
                return ResourceManager.GetString("checkin_name", resourceCulture);
            }
        }
        
        public static string checkined {
            get {
                return ResourceManager.GetString("checkined", resourceCulture);
            }
        }
        
        public static string click_ok_if_want_change_terminal_group {
            get {
                return ResourceManager.GetString("click_ok_if_want_change_terminal_group", resourceCulture);
            }
        }
        
        public static string code {
            get {
                return ResourceManager.GetString("code", resourceCulture);
            }
        }
        
        public static string code_successfully_read {
            get {
                return ResourceManager.GetString("code_successfully_read", resourceCulture);
            }
        }
        
        public static string collapse {
            get {
                return ResourceManager.GetString("collapse", resourceCulture);
            }
        }
        
        public static string combo {
            get {
                return ResourceManager.GetString("combo", resourceCulture);
            }
        }
        
        public static string comments_to_the_dish {
            get {
                return ResourceManager.GetString("comments_to_the_dish", resourceCulture);
            }
        }
        
        public static string connection_settings {
            get {
                return ResourceManager.GetString("connection_settings", resourceCulture);
            }
        }
        
        public static string connection_settings_saved {
            get {
                return ResourceManager.GetString("connection_settings_saved", resourceCulture);
            }
        }
        
        public static string course_2 {
            get {
                return ResourceManager.GetString("course_2", resourceCulture);
            }
        }
        
        public static string course_3 {
            get {
                return ResourceManager.GetString("course_3", resourceCulture);
            }
        }
        
        public static string course_4 {
            get {
                return ResourceManager.GetString("course_4", resourceCulture);
            }
        }
        
        public static string course_vip {
            get {
                return ResourceManager.GetString("course_vip", resourceCulture);
            }
        }
        
        public static string courses {
            get {
                return ResourceManager.GetString("courses", resourceCulture);
            }
        }
        
        public static string current_table {
            get {
                return ResourceManager.GetString("current_table", resourceCulture);
            }
        }
        
        public static string delete_guest {
            get {
                return ResourceManager.GetString("delete_guest", resourceCulture);
            }
        }
        
        public static string denied_access_to_camera {
            get {
                return ResourceManager.GetString("denied_access_to_camera", resourceCulture);
            }
        }
        
        public static string device {
            get {
                return ResourceManager.GetString("device", resourceCulture);
            }
        }
        
        public static string diagnostic {
            get {
                return ResourceManager.GetString("diagnostic", resourceCulture);
            }
        }
        
        public static string disable {
            get {
                return ResourceManager.GetString("disable", resourceCulture);
            }
        }
        
        public static string discount {
            get {
                return ResourceManager.GetString("discount", resourceCulture);
            }
        }
        
        public static string edit_comment {
            get {
                return ResourceManager.GetString("edit_comment", resourceCulture);
            }
        }
        
        public static string enable {
            get {
                return ResourceManager.GetString("enable", resourceCulture);
            }
        }
        
        public static string enable__use___mobile_printer_for_printing_bills {
            get {
                return ResourceManager.GetString("enable _use _ mobile_printer_for_printing_bills", resourceCulture);
            }
        }
        
        public static string enter_identificator {
            get {
                return ResourceManager.GetString("enter_identificator", resourceCulture);
            }
        }
        
        public static string enter_pin {
            get {
                return ResourceManager.GetString("enter_pin", resourceCulture);
            }
        }
        
        public static string enter_settings_manually {
            get {
                return ResourceManager.GetString("enter_settings_manually", resourceCulture);
            }
        }
        
        public static string error {
            get {
                return ResourceManager.GetString("error", resourceCulture);
            }
        }
        
        public static string exit {
            get {
                return ResourceManager.GetString("exit", resourceCulture);
            }
        }
        
        public static string exit_without_saving {
            get {
                return ResourceManager.GetString("exit_without_saving", resourceCulture);
            }
        }
        
        public static string failed_to_connect_to {
            get {
                return ResourceManager.GetString("failed_to_connect_to", resourceCulture);
            }
        }
        
        public static string favorites {
            get {
                return ResourceManager.GetString("favorites", resourceCulture);
            }
        }
        
        public static string fe_access_denied {
            get {
                return ResourceManager.GetString("fe_access_denied", resourceCulture);
            }
        }
        
        public static string fe_object_in_use {
            get {
                return ResourceManager.GetString("fe_object_in_use", resourceCulture);
            }
        }
        
        public static string fe_order_was_changed {
            get {
                return ResourceManager.GetString("fe_order_was_changed", resourceCulture);
            }
        }
        
        public static string fe_order_was_deleted {
            get {
                return ResourceManager.GetString("fe_order_was_deleted", resourceCulture);
            }
        }
        
        public static string fe_unsupported_paymentItems {
            get {
                return ResourceManager.GetString("fe_unsupported_paymentItems", resourceCulture);
            }
        }
        
        public static string frame_the_code {
            get {
                return ResourceManager.GetString("frame_the_code", resourceCulture);
            }
        }
        
        public static string gifts {
            get {
                return ResourceManager.GetString("gifts", resourceCulture);
            }
        }
        
        public static string guest {
            get {
                return ResourceManager.GetString("guest", resourceCulture);
            }
        }
        
        public static string guest_bill_order {
            get {
                return ResourceManager.GetString("guest_bill_order", resourceCulture);
            }
        }
        
        public static string guest_count {
            get {
                return ResourceManager.GetString("guest_count", resourceCulture);
            }
        }
        
        public static string guests {
            get {
                return ResourceManager.GetString("guests", resourceCulture);
            }
        }
        
        public static string here_goes {
            get {
                return ResourceManager.GetString("here_goes", resourceCulture);
            }
        }
        
        public static string hide {
            get {
                return ResourceManager.GetString("hide", resourceCulture);
            }
        }
        
        public static string hurray {
            get {
                return ResourceManager.GetString("hurray", resourceCulture);
            }
        }
        
        public static string iikowaiter_settings {
            get {
                return ResourceManager.GetString("iikowaiter_settings", resourceCulture);
            }
        }
        
        public static string importantly {
            get {
                return ResourceManager.GetString("importantly", resourceCulture);
            }
        }
        
        public static string information {
            get {
                return ResourceManager.GetString("information", resourceCulture);
            }
        }
        
        public static string invalid_plugin_address {
            get {
                return ResourceManager.GetString("invalid_plugin_address", resourceCulture);
            }
        }
        
        public static string ip_address {
            get {
                return ResourceManager.GetString("ip_address", resourceCulture);
            }
        }
        
        public static string items_are_ready {
            get {
                return ResourceManager.GetString("items_are_ready", resourceCulture);
            }
        }
        
        public static string items_printed {
            get {
                return ResourceManager.GetString("items_printed", resourceCulture);
            }
        }
        
        public static string items_served {
            get {
                return ResourceManager.GetString("items_served", resourceCulture);
            }
        }
        
        public static string language {
            get {
                return ResourceManager.GetString("language", resourceCulture);
            }
        }
        
        public static string language_settings {
            get {
                return ResourceManager.GetString("language_settings", resourceCulture);
            }
        }
        
        public static string loading_balances_ {
            get {
                return ResourceManager.GetString("loading_balances_", resourceCulture);
            }
        }
        
        public static string login {
            get {
                return ResourceManager.GetString("login", resourceCulture);
            }
        }
        
        public static string logout {
            get {
                return ResourceManager.GetString("logout", resourceCulture);
            }
        }
        
        public static string logs_send_sucessufully {
            get {
                return ResourceManager.GetString("logs_send_sucessufully", resourceCulture);
            }
        }
        
        public static string loyalty_plant_badGateway {
            get {
                return ResourceManager.GetString("loyalty_plant_badGateway", resourceCulture);
            }
        }
        
        public static string loyalty_plant_gatewayTimeout {
            get {
                return ResourceManager.GetString("loyalty_plant_gatewayTimeout", resourceCulture);
            }
        }
        
        public static string masx {
            get {
                return ResourceManager.GetString("masx", resourceCulture);
            }
        }
        
        public static string mc_domain_name_error {
            get {
                return ResourceManager.GetString("mc_domain_name_error", resourceCulture);
            }
        }
        
        public static string mc_internal_server_error {
            get {
                return ResourceManager.GetString("mc_internal_server_error", resourceCulture);
            }
        }
        
        public static string mc_license_limit {
            get {
                return ResourceManager.GetString("mc_license_limit", resourceCulture);
            }
        }
        
        public static string mc_menu_empty {
            get {
                return ResourceManager.GetString("mc_menu_empty", resourceCulture);
            }
        }
        
        public static string mc_network_unavailable {
            get {
                return ResourceManager.GetString("mc_network_unavailable", resourceCulture);
            }
        }
        
        public static string mc_network_unreachable {
            get {
                return ResourceManager.GetString("mc_network_unreachable", resourceCulture);
            }
        }
        
        public static string mc_request_timeout {
            get {
                return ResourceManager.GetString("mc_request_timeout", resourceCulture);
            }
        }
        
        public static string mc_undefined_error {
            get {
                return ResourceManager.GetString("mc_undefined_error", resourceCulture);
            }
        }
        
        public static string mc_undefined_network_error {
            get {
                return ResourceManager.GetString("mc_undefined_network_error", resourceCulture);
            }
        }
        
        public static string mc_waiter_account_in_use_on_another_device {
            get {
                return ResourceManager.GetString("mc_waiter_account_in_use_on_another_device", resourceCulture);
            }
        }
        
        public static string mc_waiting_for_network {
            get {
                return ResourceManager.GetString("mc_waiting_for_network", resourceCulture);
            }
        }
        
        public static string menu {
            get {
                return ResourceManager.GetString("menu", resourceCulture);
            }
        }
        
        public static string menu_version {
            get {
                return ResourceManager.GetString("menu_version", resourceCulture);
            }
        }
        
        public static string min {
            get {
                return ResourceManager.GetString("min", resourceCulture);
            }
        }
        
        public static string mobile_printer {
            get {
                return ResourceManager.GetString("mobile_printer", resourceCulture);
            }
        }
        
        public static string mobile_printer_status {
            get {
                return ResourceManager.GetString("mobile_printer_status", resourceCulture);
            }
        }
        
        public static string mobile_printer_unavailable_for_printing {
            get {
                return ResourceManager.GetString("mobile_printer_unavailable_for_printing", resourceCulture);
            }
        }
        
        public static string mobile_printer_unavailable_for_printing_cheque_will_print_on_main_cashier {
            get {
                return ResourceManager.GetString("mobile_printer_unavailable_for_printing_cheque_will_print_on_main_cashier", resourceCulture);
            }
        }
        
        public static string modifiers {
            get {
                return ResourceManager.GetString("modifiers", resourceCulture);
            }
        }
        
        public static string more_than_one_payment_type_with_change {
            get {
                return ResourceManager.GetString("more_than_one_payment_type_with_change", resourceCulture);
            }
        }
        
        public static string move {
            get {
                return ResourceManager.GetString("move", resourceCulture);
            }
        }
        
        public static string my_orders {
            get {
                return ResourceManager.GetString("my_orders", resourceCulture);
            }
        }
        
        public static string new_order {
            get {
                return ResourceManager.GetString("new_order", resourceCulture);
            }
        }
        
        public static string next {
            get {
                return ResourceManager.GetString("next", resourceCulture);
            }
        }
        
        public static string no {
            get {
                return ResourceManager.GetString("no", resourceCulture);
            }
        }
        
        public static string no_course {
            get {
                return ResourceManager.GetString("no_course", resourceCulture);
            }
        }
        
        public static string no_devices_available {
            get {
                return ResourceManager.GetString("no_devices_available", resourceCulture);
            }
        }
        
        public static string no_effective_combo_suggestions_found {
            get {
                return ResourceManager.GetString("no_effective_combo_suggestions_found", resourceCulture);
            }
        }
        
        public static string no_guest_linked_to_order {
            get {
                return ResourceManager.GetString("no_guest_linked_to_order", resourceCulture);
            }
        }
        
        public static string no_results {
            get {
                return ResourceManager.GetString("no_results", resourceCulture);
            }
        }
        
        public static string notification_channel_external {
            get {
                return ResourceManager.GetString("notification_channel_external", resourceCulture);
            }
        }
        
        public static string notification_channel_inapp {
            get {
                return ResourceManager.GetString("notification_channel_inapp", resourceCulture);
            }
        }
        
        public static string notification_click_text {
            get {
                return ResourceManager.GetString("notification_click_text", resourceCulture);
            }
        }
        
        public static string notification_text {
            get {
                return ResourceManager.GetString("notification_text", resourceCulture);
            }
        }
        
        public static string of {
            get {
                return ResourceManager.GetString("of", resourceCulture);
            }
        }
        
        public static string ok {
            get {
                return ResourceManager.GetString("ok", resourceCulture);
            }
        }
        
        public static string on_kitchen {
            get {
                return ResourceManager.GetString("on_kitchen", resourceCulture);
            }
        }
        
        public static string only_this_dish {
            get {
                return ResourceManager.GetString("only_this_dish", resourceCulture);
            }
        }
        
        public static string operation_failed {
            get {
                return ResourceManager.GetString("operation_failed", resourceCulture);
            }
        }
        
        public static string or_type_in_manuallty {
            get {
                return ResourceManager.GetString("or_type_in_manuallty", resourceCulture);
            }
        }
        
        public static string Order {
            get {
                return ResourceManager.GetString("Order", resourceCulture);
            }
        }
        
        public static string order_was_not_saved {
            get {
                return ResourceManager.GetString("order_was_not_saved", resourceCulture);
            }
        }
        
        public static string orders {
            get {
                return ResourceManager.GetString("orders", resourceCulture);
            }
        }
        
        public static string pay {
            get {
                return ResourceManager.GetString("pay", resourceCulture);
            }
        }
        
        public static string payment {
            get {
                return ResourceManager.GetString("payment", resourceCulture);
            }
        }
        
        public static string PaymentTypeBankCard {
            get {
                return ResourceManager.GetString("PaymentTypeBankCard", resourceCulture);
            }
        }
        
        public static string PaymentTypeCash {
            get {
                return ResourceManager.GetString("PaymentTypeCash", resourceCulture);
            }
        }
        
        public static string PaymentTypeUnknown {
            get {
                return ResourceManager.GetString("PaymentTypeUnknown", resourceCulture);
            }
        }
        
        public static string pincode_incorrect {
            get {
                return ResourceManager.GetString("pincode_incorrect", resourceCulture);
            }
        }
        
        public static string please_open_work_shift {
            get {
                return ResourceManager.GetString("please_open_work_shift", resourceCulture);
            }
        }
        
        public static string please_select_order_type {
            get {
                return ResourceManager.GetString("please_select_order_type", resourceCulture);
            }
        }
        
        public static string please_try_enter_your_pin_again {
            get {
                return ResourceManager.GetString("please_try_enter_your_pin_again", resourceCulture);
            }
        }
        
        public static string plugins {
            get {
                return ResourceManager.GetString("plugins", resourceCulture);
            }
        }
        
        public static string point_to_qr_code {
            get {
                return ResourceManager.GetString("point_to_qr_code", resourceCulture);
            }
        }
        
        public static string port {
            get {
                return ResourceManager.GetString("port", resourceCulture);
            }
        }
        
        public static string prepaid {
            get {
                return ResourceManager.GetString("prepaid", resourceCulture);
            }
        }
        
        public static string preparing {
            get {
                return ResourceManager.GetString("preparing", resourceCulture);
            }
        }
        
        public static string prepayment_1 {
            get {
                return ResourceManager.GetString("prepayment_1", resourceCulture);
            }
        }
        
        public static string print {
            get {
                return ResourceManager.GetString("print", resourceCulture);
            }
        }
        
        public static string print_selected {
            get {
                return ResourceManager.GetString("print_selected", resourceCulture);
            }
        }
        
        public static string printer_settings {
            get {
                return ResourceManager.GetString("printer_settings", resourceCulture);
            }
        }
        
        public static string qr_code {
            get {
                return ResourceManager.GetString("qr_code", resourceCulture);
            }
        }
        
        public static string quantity {
            get {
                return ResourceManager.GetString("quantity", resourceCulture);
            }
        }
        
        public static string quit {
            get {
                return ResourceManager.GetString("quit", resourceCulture);
            }
        }
        
        public static string ready {
            get {
                return ResourceManager.GetString("ready", resourceCulture);
            }
        }
        
        public static string repeat {
            get {
                return ResourceManager.GetString("repeat", resourceCulture);
            }
        }
        
        public static string repeat_the_dish {
            get {
                return ResourceManager.GetString("repeat_the_dish", resourceCulture);
            }
        }
        
        public static string save {
            get {
                return ResourceManager.GetString("save", resourceCulture);
            }
        }
        
        public static string scan_qr_code {
            get {
                return ResourceManager.GetString("scan_qr_code", resourceCulture);
            }
        }
        
        public static string scan_qrcode_on_posterminal_settings {
            get {
                return ResourceManager.GetString("scan_qrcode_on_posterminal_settings", resourceCulture);
            }
        }
        
        public static string search_dish {
            get {
                return ResourceManager.GetString("search_dish", resourceCulture);
            }
        }
        
        public static string search_results {
            get {
                return ResourceManager.GetString("search_results", resourceCulture);
            }
        }
        
        public static string select_sections {
            get {
                return ResourceManager.GetString("select_sections", resourceCulture);
            }
        }
        
        public static string select_table {
            get {
                return ResourceManager.GetString("select_table", resourceCulture);
            }
        }
        
        public static string selected {
            get {
                return ResourceManager.GetString("selected", resourceCulture);
            }
        }
        
        public static string selected_and_connected {
            get {
                return ResourceManager.GetString("selected_and_connected", resourceCulture);
            }
        }
        
        public static string send_logs {
            get {
                return ResourceManager.GetString("send_logs", resourceCulture);
            }
        }
        
        public static string served {
            get {
                return ResourceManager.GetString("served", resourceCulture);
            }
        }
        
        public static string server_name_or_address {
            get {
                return ResourceManager.GetString("server_name_or_address", resourceCulture);
            }
        }
        
        public static string settings {
            get {
                return ResourceManager.GetString("settings", resourceCulture);
            }
        }
        
        public static string show_all_accounts {
            get {
                return ResourceManager.GetString("show_all_accounts", resourceCulture);
            }
        }
        
        public static string simple_modifiers {
            get {
                return ResourceManager.GetString("simple_modifiers", resourceCulture);
            }
        }
        
        public static string size {
            get {
                return ResourceManager.GetString("size", resourceCulture);
            }
        }
        
        public static string start {
            get {
                return ResourceManager.GetString("start", resourceCulture);
            }
        }
        
        public static string status {
            get {
                return ResourceManager.GetString("status", resourceCulture);
            }
        }
        
        public static string subtotal {
            get {
                return ResourceManager.GetString("subtotal", resourceCulture);
            }
        }
        
        public static string subtotal_1 {
            get {
                return ResourceManager.GetString("subtotal_1", resourceCulture);
            }
        }
        
        public static string support {
            get {
                return ResourceManager.GetString("support", resourceCulture);
            }
        }
        
        public static string surcharge {
            get {
                return ResourceManager.GetString("surcharge", resourceCulture);
            }
        }
        
        public static string table {
            get {
                return ResourceManager.GetString("table", resourceCulture);
            }
        }
        
        public static string tables {
            get {
                return ResourceManager.GetString("tables", resourceCulture);
            }
        }
        
        public static string test_print {
            get {
                return ResourceManager.GetString("test_print", resourceCulture);
            }
        }
        
        public static string text_amount_maximum_warning {
            get {
                return ResourceManager.GetString("text_amount_maximum_warning", resourceCulture);
            }
        }
        
        public static string text_amount_minimum_warning {
            get {
                return ResourceManager.GetString("text_amount_minimum_warning", resourceCulture);
            }
        }
        
        public static string time_to_serve {
            get {
                return ResourceManager.GetString("time_to_serve", resourceCulture);
            }
        }
        
        public static string to_list_of_orders {
            get {
                return ResourceManager.GetString("to_list_of_orders", resourceCulture);
            }
        }
        
        public static string to_orders_page {
            get {
                return ResourceManager.GetString("to_orders_page", resourceCulture);
            }
        }
        
        public static string to_pay {
            get {
                return ResourceManager.GetString("to_pay", resourceCulture);
            }
        }
        
        public static string total {
            get {
                return ResourceManager.GetString("total", resourceCulture);
            }
        }
        
        public static string try_demo {
            get {
                return ResourceManager.GetString("try_demo", resourceCulture);
            }
        }
        
        public static string unknown_id_format {
            get {
                return ResourceManager.GetString("unknown_id_format", resourceCulture);
            }
        }
        
        public static string unserve {
            get {
                return ResourceManager.GetString("unserve", resourceCulture);
            }
        }
        
        public static string UnsupportedFeatureForPluginVersion {
            get {
                return ResourceManager.GetString("UnsupportedFeatureForPluginVersion", resourceCulture);
            }
        }
        
        public static string use_mobile_printers_with_wireless__connectivity_via_bt {
            get {
                return ResourceManager.GetString("use mobile_printers_with_wireless _connectivity_via_bt", resourceCulture);
            }
        }
        
        public static string version {
            get {
                return ResourceManager.GetString("version", resourceCulture);
            }
        }
        
        public static string welcome {
            get {
                return ResourceManager.GetString("welcome", resourceCulture);
            }
        }
        
        public static string whole_course {
            get {
                return ResourceManager.GetString("whole_course", resourceCulture);
            }
        }
        
        public static string without_discounts_and_surcharges {
            get {
                return ResourceManager.GetString("without_discounts_and_surcharges", resourceCulture);
            }
        }
        
        public static string work_shift_is_not_open {
            get {
                return ResourceManager.GetString("work_shift_is_not_open", resourceCulture);
            }
        }
        
        public static string yes {
            get {
                return ResourceManager.GetString("yes", resourceCulture);
            }
        }
        
        public static string you_do_not_have_open_orders {
            get {
                return ResourceManager.GetString("you_do_not_have_open_orders", resourceCulture);
            }
        }
        
        public static string you_successfully_connected {
            get {
                return ResourceManager.GetString("you_successfully_connected", resourceCulture);
            }
        }
        
        public static string you_want_unbind_guest {
            get {
                return ResourceManager.GetString("you_want_unbind_guest", resourceCulture);
            }
        }
    }
}
