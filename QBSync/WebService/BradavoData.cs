namespace QBSync.WebService {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.ComponentModel;
    

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.3062.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(Deposit))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(Sale))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(Vendor))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(Bill))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(Customer))]
    [System.Web.Services.WebServiceBindingAttribute(Name="BradavoDataBinding", Namespace="http://bradavo.co/soap/BradavoData")]
    public class BradavoData : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback GetCustomersOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetCustomersFromModifiedDateOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetCustomersFromModifiedDateV2OperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateCustomerQBListIDOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateDonorQBListIDOperationCompleted;
        
        private System.Threading.SendOrPostCallback ValidateMasjidKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetVendorsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetVendorsFromModifiedDateOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateVendorQBListIDOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSalesFromModifiedDateOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateSaleQBTxnIDOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateSalesModifiedTransactionOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetRelatedSalesFromModifiedDateOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetDepositsFromModifiedDateOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateDepositQBTxnIDOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateDepostModifiedTransactionOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetBillsFromModifiedDateOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateBillQBTxnIDOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateBillsModifiedTransactionOperationCompleted;
        
        private System.Threading.SendOrPostCallback InsertUpDateAccountOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetMasjidKeyOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        public BradavoData() {
            this.Url = global::QBSync.Properties.Settings.Default.QBSync_WebService_BradavoData;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public new string Url {
            get {
                return base.Url;
            }
            set {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }
        
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public event GetCustomersCompletedEventHandler GetCustomersCompleted;
        
        public event GetCustomersFromModifiedDateCompletedEventHandler GetCustomersFromModifiedDateCompleted;
        
        public event GetCustomersFromModifiedDateV2CompletedEventHandler GetCustomersFromModifiedDateV2Completed;
        
        public event UpdateCustomerQBListIDCompletedEventHandler UpdateCustomerQBListIDCompleted;
        
        public event UpdateDonorQBListIDCompletedEventHandler UpdateDonorQBListIDCompleted;
        
        public event ValidateMasjidKeyCompletedEventHandler ValidateMasjidKeyCompleted;
        
        public event GetVendorsCompletedEventHandler GetVendorsCompleted;
        
        public event GetVendorsFromModifiedDateCompletedEventHandler GetVendorsFromModifiedDateCompleted;
        
        public event UpdateVendorQBListIDCompletedEventHandler UpdateVendorQBListIDCompleted;
        
        public event GetSalesFromModifiedDateCompletedEventHandler GetSalesFromModifiedDateCompleted;
        
        public event UpdateSaleQBTxnIDCompletedEventHandler UpdateSaleQBTxnIDCompleted;
        
        public event UpdateSalesModifiedTransactionCompletedEventHandler UpdateSalesModifiedTransactionCompleted;
        
        public event GetRelatedSalesFromModifiedDateCompletedEventHandler GetRelatedSalesFromModifiedDateCompleted;
        
        public event GetDepositsFromModifiedDateCompletedEventHandler GetDepositsFromModifiedDateCompleted;
        
        public event UpdateDepositQBTxnIDCompletedEventHandler UpdateDepositQBTxnIDCompleted;
        
        public event UpdateDepostModifiedTransactionCompletedEventHandler UpdateDepostModifiedTransactionCompleted;
        
        public event GetBillsFromModifiedDateCompletedEventHandler GetBillsFromModifiedDateCompleted;
        
        public event UpdateBillQBTxnIDCompletedEventHandler UpdateBillQBTxnIDCompleted;
        
        public event UpdateBillsModifiedTransactionCompletedEventHandler UpdateBillsModifiedTransactionCompleted;
        
        public event InsertUpDateAccountCompletedEventHandler InsertUpDateAccountCompleted;
        
        public event GetMasjidKeyCompletedEventHandler GetMasjidKeyCompleted;
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://bradavo.co/public/qb/bradavo_qb_webservice_v2.php/GetCustomers", RequestNamespace="http://localhost/bradavo/php", ResponseNamespace="http://localhost/bradavo/php")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public Customer[] GetCustomers(string masjid_key, int fin_customer_id) {
            object[] results = this.Invoke("GetCustomers", new object[] {
                        masjid_key,
                        fin_customer_id});
            return ((Customer[])(results[0]));
        }
        
        public void GetCustomersAsync(string masjid_key, int fin_customer_id) {
            this.GetCustomersAsync(masjid_key, fin_customer_id, null);
        }
        
        public void GetCustomersAsync(string masjid_key, int fin_customer_id, object userState) {
            if ((this.GetCustomersOperationCompleted == null)) {
                this.GetCustomersOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetCustomersOperationCompleted);
            }
            this.InvokeAsync("GetCustomers", new object[] {
                        masjid_key,
                        fin_customer_id}, this.GetCustomersOperationCompleted, userState);
        }
        
        private void OnGetCustomersOperationCompleted(object arg) {
            if ((this.GetCustomersCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetCustomersCompleted(this, new GetCustomersCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://bradavo.co/public/qb/bradavo_qb_webservice_v2.php/GetCustomersFromModifiedDate", RequestNamespace="http://localhost/bradavo/php", ResponseNamespace="http://localhost/bradavo/php")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public Customer[] GetCustomersFromModifiedDate(string masjid_key, [System.Xml.Serialization.SoapElementAttribute(DataType="date")] System.DateTime modified_date) {
            object[] results = this.Invoke("GetCustomersFromModifiedDate", new object[] {
                        masjid_key,
                        modified_date});
            return ((Customer[])(results[0]));
        }
        
        public void GetCustomersFromModifiedDateAsync(string masjid_key, System.DateTime modified_date) {
            this.GetCustomersFromModifiedDateAsync(masjid_key, modified_date, null);
        }
        
        public void GetCustomersFromModifiedDateAsync(string masjid_key, System.DateTime modified_date, object userState) {
            if ((this.GetCustomersFromModifiedDateOperationCompleted == null)) {
                this.GetCustomersFromModifiedDateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetCustomersFromModifiedDateOperationCompleted);
            }
            this.InvokeAsync("GetCustomersFromModifiedDate", new object[] {
                        masjid_key,
                        modified_date}, this.GetCustomersFromModifiedDateOperationCompleted, userState);
        }
        
        private void OnGetCustomersFromModifiedDateOperationCompleted(object arg) {
            if ((this.GetCustomersFromModifiedDateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetCustomersFromModifiedDateCompleted(this, new GetCustomersFromModifiedDateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://bradavo.co/public/qb/bradavo_qb_webservice_v2.php/GetCustomersFromModifiedDateV2", RequestNamespace="http://localhost/bradavo/php", ResponseNamespace="http://localhost/bradavo/php")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public Customer[] GetCustomersFromModifiedDateV2(string masjid_key, [System.Xml.Serialization.SoapElementAttribute(DataType="date")] System.DateTime modified_date, int start_limit, int end_limit) {
            object[] results = this.Invoke("GetCustomersFromModifiedDateV2", new object[] {
                        masjid_key,
                        modified_date,
                        start_limit,
                        end_limit});
            return ((Customer[])(results[0]));
        }
        
        public void GetCustomersFromModifiedDateV2Async(string masjid_key, System.DateTime modified_date, int start_limit, int end_limit) {
            this.GetCustomersFromModifiedDateV2Async(masjid_key, modified_date, start_limit, end_limit, null);
        }
        
        public void GetCustomersFromModifiedDateV2Async(string masjid_key, System.DateTime modified_date, int start_limit, int end_limit, object userState) {
            if ((this.GetCustomersFromModifiedDateV2OperationCompleted == null)) {
                this.GetCustomersFromModifiedDateV2OperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetCustomersFromModifiedDateV2OperationCompleted);
            }
            this.InvokeAsync("GetCustomersFromModifiedDateV2", new object[] {
                        masjid_key,
                        modified_date,
                        start_limit,
                        end_limit}, this.GetCustomersFromModifiedDateV2OperationCompleted, userState);
        }
        
        private void OnGetCustomersFromModifiedDateV2OperationCompleted(object arg) {
            if ((this.GetCustomersFromModifiedDateV2Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetCustomersFromModifiedDateV2Completed(this, new GetCustomersFromModifiedDateV2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://bradavo.co/public/qb/bradavo_qb_webservice_v2.php/UpdateCustomerQBListID", RequestNamespace="http://localhost/bradavo/php", ResponseNamespace="http://localhost/bradavo/php")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public int UpdateCustomerQBListID(string masjid_key, int fin_customer_id, string qb_list_id) {
            object[] results = this.Invoke("UpdateCustomerQBListID", new object[] {
                        masjid_key,
                        fin_customer_id,
                        qb_list_id});
            return ((int)(results[0]));
        }
        
        public void UpdateCustomerQBListIDAsync(string masjid_key, int fin_customer_id, string qb_list_id) {
            this.UpdateCustomerQBListIDAsync(masjid_key, fin_customer_id, qb_list_id, null);
        }
        
        public void UpdateCustomerQBListIDAsync(string masjid_key, int fin_customer_id, string qb_list_id, object userState) {
            if ((this.UpdateCustomerQBListIDOperationCompleted == null)) {
                this.UpdateCustomerQBListIDOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateCustomerQBListIDOperationCompleted);
            }
            this.InvokeAsync("UpdateCustomerQBListID", new object[] {
                        masjid_key,
                        fin_customer_id,
                        qb_list_id}, this.UpdateCustomerQBListIDOperationCompleted, userState);
        }
        
        private void OnUpdateCustomerQBListIDOperationCompleted(object arg) {
            if ((this.UpdateCustomerQBListIDCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UpdateCustomerQBListIDCompleted(this, new UpdateCustomerQBListIDCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://bradavo.co/public/qb/bradavo_qb_webservice_v2.php/UpdateDonorQBListID", RequestNamespace="http://localhost/bradavo/php", ResponseNamespace="http://localhost/bradavo/php")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public int UpdateDonorQBListID(string masjid_key, int contact_id, string qb_list_id) {
            object[] results = this.Invoke("UpdateDonorQBListID", new object[] {
                        masjid_key,
                        contact_id,
                        qb_list_id});
            return ((int)(results[0]));
        }
        
        public void UpdateDonorQBListIDAsync(string masjid_key, int contact_id, string qb_list_id) {
            this.UpdateDonorQBListIDAsync(masjid_key, contact_id, qb_list_id, null);
        }
        
        public void UpdateDonorQBListIDAsync(string masjid_key, int contact_id, string qb_list_id, object userState) {
            if ((this.UpdateDonorQBListIDOperationCompleted == null)) {
                this.UpdateDonorQBListIDOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateDonorQBListIDOperationCompleted);
            }
            this.InvokeAsync("UpdateDonorQBListID", new object[] {
                        masjid_key,
                        contact_id,
                        qb_list_id}, this.UpdateDonorQBListIDOperationCompleted, userState);
        }
        
        private void OnUpdateDonorQBListIDOperationCompleted(object arg) {
            if ((this.UpdateDonorQBListIDCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UpdateDonorQBListIDCompleted(this, new UpdateDonorQBListIDCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://bradavo.co/public/qb/bradavo_qb_webservice_v2.php/ValidateMasjidKey", RequestNamespace="http://localhost/bradavo/php", ResponseNamespace="http://localhost/bradavo/php")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public int ValidateMasjidKey(string masjid_key) {
            object[] results = this.Invoke("ValidateMasjidKey", new object[] {
                        masjid_key});
            return ((int)(results[0]));
        }
        
        public void ValidateMasjidKeyAsync(string masjid_key) {
            this.ValidateMasjidKeyAsync(masjid_key, null);
        }
        
        public void ValidateMasjidKeyAsync(string masjid_key, object userState) {
            if ((this.ValidateMasjidKeyOperationCompleted == null)) {
                this.ValidateMasjidKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnValidateMasjidKeyOperationCompleted);
            }
            this.InvokeAsync("ValidateMasjidKey", new object[] {
                        masjid_key}, this.ValidateMasjidKeyOperationCompleted, userState);
        }
        
        private void OnValidateMasjidKeyOperationCompleted(object arg) {
            if ((this.ValidateMasjidKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ValidateMasjidKeyCompleted(this, new ValidateMasjidKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://bradavo.co/public/qb/bradavo_qb_webservice_v2.php/GetVendors", RequestNamespace="http://localhost/bradavo/php", ResponseNamespace="http://localhost/bradavo/php")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public Vendor[] GetVendors(string masjid_key, int vendor_id) {
            object[] results = this.Invoke("GetVendors", new object[] {
                        masjid_key,
                        vendor_id});
            return ((Vendor[])(results[0]));
        }
        
        public void GetVendorsAsync(string masjid_key, int vendor_id) {
            this.GetVendorsAsync(masjid_key, vendor_id, null);
        }
        
        public void GetVendorsAsync(string masjid_key, int vendor_id, object userState) {
            if ((this.GetVendorsOperationCompleted == null)) {
                this.GetVendorsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetVendorsOperationCompleted);
            }
            this.InvokeAsync("GetVendors", new object[] {
                        masjid_key,
                        vendor_id}, this.GetVendorsOperationCompleted, userState);
        }
        
        private void OnGetVendorsOperationCompleted(object arg) {
            if ((this.GetVendorsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetVendorsCompleted(this, new GetVendorsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://bradavo.co/public/qb/bradavo_qb_webservice_v2.php/GetVendorsFromModifiedDate", RequestNamespace="http://localhost/bradavo/php", ResponseNamespace="http://localhost/bradavo/php")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public Vendor[] GetVendorsFromModifiedDate(string masjid_key, [System.Xml.Serialization.SoapElementAttribute(DataType="date")] System.DateTime modified_date) {
            object[] results = this.Invoke("GetVendorsFromModifiedDate", new object[] {
                        masjid_key,
                        modified_date});
            return ((Vendor[])(results[0]));
        }
        
        public void GetVendorsFromModifiedDateAsync(string masjid_key, System.DateTime modified_date) {
            this.GetVendorsFromModifiedDateAsync(masjid_key, modified_date, null);
        }
        
        public void GetVendorsFromModifiedDateAsync(string masjid_key, System.DateTime modified_date, object userState) {
            if ((this.GetVendorsFromModifiedDateOperationCompleted == null)) {
                this.GetVendorsFromModifiedDateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetVendorsFromModifiedDateOperationCompleted);
            }
            this.InvokeAsync("GetVendorsFromModifiedDate", new object[] {
                        masjid_key,
                        modified_date}, this.GetVendorsFromModifiedDateOperationCompleted, userState);
        }
        
        private void OnGetVendorsFromModifiedDateOperationCompleted(object arg) {
            if ((this.GetVendorsFromModifiedDateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetVendorsFromModifiedDateCompleted(this, new GetVendorsFromModifiedDateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://bradavo.co/public/qb/bradavo_qb_webservice_v2.php/UpdateVendorQBListID", RequestNamespace="http://localhost/bradavo/php", ResponseNamespace="http://localhost/bradavo/php")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public int UpdateVendorQBListID(string masjid_key, int vendor_id, string qb_list_id) {
            object[] results = this.Invoke("UpdateVendorQBListID", new object[] {
                        masjid_key,
                        vendor_id,
                        qb_list_id});
            return ((int)(results[0]));
        }
        
        public void UpdateVendorQBListIDAsync(string masjid_key, int vendor_id, string qb_list_id) {
            this.UpdateVendorQBListIDAsync(masjid_key, vendor_id, qb_list_id, null);
        }
        
        public void UpdateVendorQBListIDAsync(string masjid_key, int vendor_id, string qb_list_id, object userState) {
            if ((this.UpdateVendorQBListIDOperationCompleted == null)) {
                this.UpdateVendorQBListIDOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateVendorQBListIDOperationCompleted);
            }
            this.InvokeAsync("UpdateVendorQBListID", new object[] {
                        masjid_key,
                        vendor_id,
                        qb_list_id}, this.UpdateVendorQBListIDOperationCompleted, userState);
        }
        
        private void OnUpdateVendorQBListIDOperationCompleted(object arg) {
            if ((this.UpdateVendorQBListIDCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UpdateVendorQBListIDCompleted(this, new UpdateVendorQBListIDCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://bradavo.co/public/qb/bradavo_qb_webservice_v2.php/GetSalesFromModifiedDate", RequestNamespace="http://localhost/bradavo/php", ResponseNamespace="http://localhost/bradavo/php")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public Sale[] GetSalesFromModifiedDate(string masjid_key, [System.Xml.Serialization.SoapElementAttribute(DataType="date")] System.DateTime modified_date, int start_limit, int end_limit) {
            object[] results = this.Invoke("GetSalesFromModifiedDate", new object[] {
                        masjid_key,
                        modified_date,
                        start_limit,
                        end_limit});
            return ((Sale[])(results[0]));
        }
        
        public void GetSalesFromModifiedDateAsync(string masjid_key, System.DateTime modified_date, int start_limit, int end_limit) {
            this.GetSalesFromModifiedDateAsync(masjid_key, modified_date, start_limit, end_limit, null);
        }
        
        public void GetSalesFromModifiedDateAsync(string masjid_key, System.DateTime modified_date, int start_limit, int end_limit, object userState) {
            if ((this.GetSalesFromModifiedDateOperationCompleted == null)) {
                this.GetSalesFromModifiedDateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSalesFromModifiedDateOperationCompleted);
            }
            this.InvokeAsync("GetSalesFromModifiedDate", new object[] {
                        masjid_key,
                        modified_date,
                        start_limit,
                        end_limit}, this.GetSalesFromModifiedDateOperationCompleted, userState);
        }
        
        private void OnGetSalesFromModifiedDateOperationCompleted(object arg) {
            if ((this.GetSalesFromModifiedDateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetSalesFromModifiedDateCompleted(this, new GetSalesFromModifiedDateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://bradavo.co/public/qb/bradavo_qb_webservice_v2.php/UpdateSaleQBTxnID", RequestNamespace="http://localhost/bradavo/php", ResponseNamespace="http://localhost/bradavo/php")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public int UpdateSaleQBTxnID(string masjid_key, int transaction_master_id, string qb_txn_id, string qb_error_msg) {
            object[] results = this.Invoke("UpdateSaleQBTxnID", new object[] {
                        masjid_key,
                        transaction_master_id,
                        qb_txn_id,
                        qb_error_msg});
            return ((int)(results[0]));
        }
        
        public void UpdateSaleQBTxnIDAsync(string masjid_key, int transaction_master_id, string qb_txn_id, string qb_error_msg) {
            this.UpdateSaleQBTxnIDAsync(masjid_key, transaction_master_id, qb_txn_id, qb_error_msg, null);
        }
        
        public void UpdateSaleQBTxnIDAsync(string masjid_key, int transaction_master_id, string qb_txn_id, string qb_error_msg, object userState) {
            if ((this.UpdateSaleQBTxnIDOperationCompleted == null)) {
                this.UpdateSaleQBTxnIDOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateSaleQBTxnIDOperationCompleted);
            }
            this.InvokeAsync("UpdateSaleQBTxnID", new object[] {
                        masjid_key,
                        transaction_master_id,
                        qb_txn_id,
                        qb_error_msg}, this.UpdateSaleQBTxnIDOperationCompleted, userState);
        }
        
        private void OnUpdateSaleQBTxnIDOperationCompleted(object arg) {
            if ((this.UpdateSaleQBTxnIDCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UpdateSaleQBTxnIDCompleted(this, new UpdateSaleQBTxnIDCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://bradavo.co/public/qb/bradavo_qb_webservice_v2.php/UpdateSalesModifiedTransaction", RequestNamespace="http://localhost/bradavo/php", ResponseNamespace="http://localhost/bradavo/php")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public int UpdateSalesModifiedTransaction(string masjid_key, int transaction_master_id) {
            object[] results = this.Invoke("UpdateSalesModifiedTransaction", new object[] {
                        masjid_key,
                        transaction_master_id});
            return ((int)(results[0]));
        }
        
        public void UpdateSalesModifiedTransactionAsync(string masjid_key, int transaction_master_id) {
            this.UpdateSalesModifiedTransactionAsync(masjid_key, transaction_master_id, null);
        }
        
        public void UpdateSalesModifiedTransactionAsync(string masjid_key, int transaction_master_id, object userState) {
            if ((this.UpdateSalesModifiedTransactionOperationCompleted == null)) {
                this.UpdateSalesModifiedTransactionOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateSalesModifiedTransactionOperationCompleted);
            }
            this.InvokeAsync("UpdateSalesModifiedTransaction", new object[] {
                        masjid_key,
                        transaction_master_id}, this.UpdateSalesModifiedTransactionOperationCompleted, userState);
        }
        
        private void OnUpdateSalesModifiedTransactionOperationCompleted(object arg) {
            if ((this.UpdateSalesModifiedTransactionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UpdateSalesModifiedTransactionCompleted(this, new UpdateSalesModifiedTransactionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://bradavo.co/public/qb/bradavo_qb_webservice_v2.php/GetRelatedSalesFromModifiedDate", RequestNamespace="http://localhost/bradavo/php", ResponseNamespace="http://localhost/bradavo/php")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public Sale[] GetRelatedSalesFromModifiedDate(string masjid_key, [System.Xml.Serialization.SoapElementAttribute(DataType="date")] System.DateTime modified_date, int start_limit, int end_limit) {
            object[] results = this.Invoke("GetRelatedSalesFromModifiedDate", new object[] {
                        masjid_key,
                        modified_date,
                        start_limit,
                        end_limit});
            return ((Sale[])(results[0]));
        }
        
        public void GetRelatedSalesFromModifiedDateAsync(string masjid_key, System.DateTime modified_date, int start_limit, int end_limit) {
            this.GetRelatedSalesFromModifiedDateAsync(masjid_key, modified_date, start_limit, end_limit, null);
        }
        
        public void GetRelatedSalesFromModifiedDateAsync(string masjid_key, System.DateTime modified_date, int start_limit, int end_limit, object userState) {
            if ((this.GetRelatedSalesFromModifiedDateOperationCompleted == null)) {
                this.GetRelatedSalesFromModifiedDateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetRelatedSalesFromModifiedDateOperationCompleted);
            }
            this.InvokeAsync("GetRelatedSalesFromModifiedDate", new object[] {
                        masjid_key,
                        modified_date,
                        start_limit,
                        end_limit}, this.GetRelatedSalesFromModifiedDateOperationCompleted, userState);
        }
        
        private void OnGetRelatedSalesFromModifiedDateOperationCompleted(object arg) {
            if ((this.GetRelatedSalesFromModifiedDateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetRelatedSalesFromModifiedDateCompleted(this, new GetRelatedSalesFromModifiedDateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://bradavo.co/public/qb/bradavo_qb_webservice_v2.php/GetDepositsFromModifiedDate", RequestNamespace="http://localhost/bradavo/php", ResponseNamespace="http://localhost/bradavo/php")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public Deposit[] GetDepositsFromModifiedDate(string masjid_key, [System.Xml.Serialization.SoapElementAttribute(DataType="date")] System.DateTime modified_date, int start_limit, int end_limit) {
            object[] results = this.Invoke("GetDepositsFromModifiedDate", new object[] {
                        masjid_key,
                        modified_date,
                        start_limit,
                        end_limit});
            return ((Deposit[])(results[0]));
        }
        
        public void GetDepositsFromModifiedDateAsync(string masjid_key, System.DateTime modified_date, int start_limit, int end_limit) {
            this.GetDepositsFromModifiedDateAsync(masjid_key, modified_date, start_limit, end_limit, null);
        }
        
        public void GetDepositsFromModifiedDateAsync(string masjid_key, System.DateTime modified_date, int start_limit, int end_limit, object userState) {
            if ((this.GetDepositsFromModifiedDateOperationCompleted == null)) {
                this.GetDepositsFromModifiedDateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetDepositsFromModifiedDateOperationCompleted);
            }
            this.InvokeAsync("GetDepositsFromModifiedDate", new object[] {
                        masjid_key,
                        modified_date,
                        start_limit,
                        end_limit}, this.GetDepositsFromModifiedDateOperationCompleted, userState);
        }
        
        private void OnGetDepositsFromModifiedDateOperationCompleted(object arg) {
            if ((this.GetDepositsFromModifiedDateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetDepositsFromModifiedDateCompleted(this, new GetDepositsFromModifiedDateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://bradavo.co/public/qb/bradavo_qb_webservice_v2.php/UpdateDepositQBTxnID", RequestNamespace="http://localhost/bradavo/php", ResponseNamespace="http://localhost/bradavo/php")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public int UpdateDepositQBTxnID(string masjid_key, int transaction_master_id, string qb_txn_id, string qb_error_msg) {
            object[] results = this.Invoke("UpdateDepositQBTxnID", new object[] {
                        masjid_key,
                        transaction_master_id,
                        qb_txn_id,
                        qb_error_msg});
            return ((int)(results[0]));
        }
        
        public void UpdateDepositQBTxnIDAsync(string masjid_key, int transaction_master_id, string qb_txn_id, string qb_error_msg) {
            this.UpdateDepositQBTxnIDAsync(masjid_key, transaction_master_id, qb_txn_id, qb_error_msg, null);
        }
        
        public void UpdateDepositQBTxnIDAsync(string masjid_key, int transaction_master_id, string qb_txn_id, string qb_error_msg, object userState) {
            if ((this.UpdateDepositQBTxnIDOperationCompleted == null)) {
                this.UpdateDepositQBTxnIDOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateDepositQBTxnIDOperationCompleted);
            }
            this.InvokeAsync("UpdateDepositQBTxnID", new object[] {
                        masjid_key,
                        transaction_master_id,
                        qb_txn_id,
                        qb_error_msg}, this.UpdateDepositQBTxnIDOperationCompleted, userState);
        }
        
        private void OnUpdateDepositQBTxnIDOperationCompleted(object arg) {
            if ((this.UpdateDepositQBTxnIDCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UpdateDepositQBTxnIDCompleted(this, new UpdateDepositQBTxnIDCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://bradavo.co/public/qb/bradavo_qb_webservice_v2.php/UpdateDepostModifiedTransaction", RequestNamespace="http://localhost/bradavo/php", ResponseNamespace="http://localhost/bradavo/php")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public int UpdateDepostModifiedTransaction(string masjid_key, int transaction_master_id) {
            object[] results = this.Invoke("UpdateDepostModifiedTransaction", new object[] {
                        masjid_key,
                        transaction_master_id});
            return ((int)(results[0]));
        }
        
        public void UpdateDepostModifiedTransactionAsync(string masjid_key, int transaction_master_id) {
            this.UpdateDepostModifiedTransactionAsync(masjid_key, transaction_master_id, null);
        }
        
        public void UpdateDepostModifiedTransactionAsync(string masjid_key, int transaction_master_id, object userState) {
            if ((this.UpdateDepostModifiedTransactionOperationCompleted == null)) {
                this.UpdateDepostModifiedTransactionOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateDepostModifiedTransactionOperationCompleted);
            }
            this.InvokeAsync("UpdateDepostModifiedTransaction", new object[] {
                        masjid_key,
                        transaction_master_id}, this.UpdateDepostModifiedTransactionOperationCompleted, userState);
        }
        
        private void OnUpdateDepostModifiedTransactionOperationCompleted(object arg) {
            if ((this.UpdateDepostModifiedTransactionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UpdateDepostModifiedTransactionCompleted(this, new UpdateDepostModifiedTransactionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://bradavo.co/public/qb/bradavo_qb_webservice_v2.php/GetBillsFromModifiedDate", RequestNamespace="http://localhost/bradavo/php", ResponseNamespace="http://localhost/bradavo/php")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public Bill[] GetBillsFromModifiedDate(string masjid_key, [System.Xml.Serialization.SoapElementAttribute(DataType="date")] System.DateTime modified_date, int start_limit, int end_limit) {
            object[] results = this.Invoke("GetBillsFromModifiedDate", new object[] {
                        masjid_key,
                        modified_date,
                        start_limit,
                        end_limit});
            return ((Bill[])(results[0]));
        }
        
        public void GetBillsFromModifiedDateAsync(string masjid_key, System.DateTime modified_date, int start_limit, int end_limit) {
            this.GetBillsFromModifiedDateAsync(masjid_key, modified_date, start_limit, end_limit, null);
        }
        
        public void GetBillsFromModifiedDateAsync(string masjid_key, System.DateTime modified_date, int start_limit, int end_limit, object userState) {
            if ((this.GetBillsFromModifiedDateOperationCompleted == null)) {
                this.GetBillsFromModifiedDateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetBillsFromModifiedDateOperationCompleted);
            }
            this.InvokeAsync("GetBillsFromModifiedDate", new object[] {
                        masjid_key,
                        modified_date,
                        start_limit,
                        end_limit}, this.GetBillsFromModifiedDateOperationCompleted, userState);
        }
        
        private void OnGetBillsFromModifiedDateOperationCompleted(object arg) {
            if ((this.GetBillsFromModifiedDateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetBillsFromModifiedDateCompleted(this, new GetBillsFromModifiedDateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://bradavo.co/public/qb/bradavo_qb_webservice_v2.php/UpdateBillQBTxnID", RequestNamespace="http://localhost/bradavo/php", ResponseNamespace="http://localhost/bradavo/php")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public int UpdateBillQBTxnID(string masjid_key, int transaction_master_id, string qb_txn_id, string qb_error_msg) {
            object[] results = this.Invoke("UpdateBillQBTxnID", new object[] {
                        masjid_key,
                        transaction_master_id,
                        qb_txn_id,
                        qb_error_msg});
            return ((int)(results[0]));
        }
        
        public void UpdateBillQBTxnIDAsync(string masjid_key, int transaction_master_id, string qb_txn_id, string qb_error_msg) {
            this.UpdateBillQBTxnIDAsync(masjid_key, transaction_master_id, qb_txn_id, qb_error_msg, null);
        }
        
        public void UpdateBillQBTxnIDAsync(string masjid_key, int transaction_master_id, string qb_txn_id, string qb_error_msg, object userState) {
            if ((this.UpdateBillQBTxnIDOperationCompleted == null)) {
                this.UpdateBillQBTxnIDOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateBillQBTxnIDOperationCompleted);
            }
            this.InvokeAsync("UpdateBillQBTxnID", new object[] {
                        masjid_key,
                        transaction_master_id,
                        qb_txn_id,
                        qb_error_msg}, this.UpdateBillQBTxnIDOperationCompleted, userState);
        }
        
        private void OnUpdateBillQBTxnIDOperationCompleted(object arg) {
            if ((this.UpdateBillQBTxnIDCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UpdateBillQBTxnIDCompleted(this, new UpdateBillQBTxnIDCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://bradavo.co/public/qb/bradavo_qb_webservice_v2.php/UpdateBillsModifiedTransaction", RequestNamespace="http://localhost/bradavo/php", ResponseNamespace="http://localhost/bradavo/php")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public int UpdateBillsModifiedTransaction(string masjid_key, int transaction_master_id) {
            object[] results = this.Invoke("UpdateBillsModifiedTransaction", new object[] {
                        masjid_key,
                        transaction_master_id});
            return ((int)(results[0]));
        }
        
        public void UpdateBillsModifiedTransactionAsync(string masjid_key, int transaction_master_id) {
            this.UpdateBillsModifiedTransactionAsync(masjid_key, transaction_master_id, null);
        }
        
        public void UpdateBillsModifiedTransactionAsync(string masjid_key, int transaction_master_id, object userState) {
            if ((this.UpdateBillsModifiedTransactionOperationCompleted == null)) {
                this.UpdateBillsModifiedTransactionOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateBillsModifiedTransactionOperationCompleted);
            }
            this.InvokeAsync("UpdateBillsModifiedTransaction", new object[] {
                        masjid_key,
                        transaction_master_id}, this.UpdateBillsModifiedTransactionOperationCompleted, userState);
        }
        
        private void OnUpdateBillsModifiedTransactionOperationCompleted(object arg) {
            if ((this.UpdateBillsModifiedTransactionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UpdateBillsModifiedTransactionCompleted(this, new UpdateBillsModifiedTransactionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://bradavo.co/public/qb/bradavo_qb_webservice_v2.php/InsertUpDateAccount", RequestNamespace="http://localhost/bradavo/php", ResponseNamespace="http://localhost/bradavo/php")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public string InsertUpDateAccount(Account account) {
            object[] results = this.Invoke("InsertUpDateAccount", new object[] {
                        account});
            return ((string)(results[0]));
        }
        
        public void InsertUpDateAccountAsync(Account account) {
            this.InsertUpDateAccountAsync(account, null);
        }
        
        public void InsertUpDateAccountAsync(Account account, object userState) {
            if ((this.InsertUpDateAccountOperationCompleted == null)) {
                this.InsertUpDateAccountOperationCompleted = new System.Threading.SendOrPostCallback(this.OnInsertUpDateAccountOperationCompleted);
            }
            this.InvokeAsync("InsertUpDateAccount", new object[] {
                        account}, this.InsertUpDateAccountOperationCompleted, userState);
        }
        
        private void OnInsertUpDateAccountOperationCompleted(object arg) {
            if ((this.InsertUpDateAccountCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.InsertUpDateAccountCompleted(this, new InsertUpDateAccountCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://bradavo.co/public/qb/bradavo_qb_webservice_v2.php/GetMasjidKey", RequestNamespace="http://localhost/bradavo/php", ResponseNamespace="http://localhost/bradavo/php")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public MasjidKey GetMasjidKey(string masjid_key) {
            object[] results = this.Invoke("GetMasjidKey", new object[] {
                        masjid_key});
            return ((MasjidKey)(results[0]));
        }
        
        public void GetMasjidKeyAsync(string masjid_key) {
            this.GetMasjidKeyAsync(masjid_key, null);
        }
        
        public void GetMasjidKeyAsync(string masjid_key, object userState) {
            if ((this.GetMasjidKeyOperationCompleted == null)) {
                this.GetMasjidKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetMasjidKeyOperationCompleted);
            }
            this.InvokeAsync("GetMasjidKey", new object[] {
                        masjid_key}, this.GetMasjidKeyOperationCompleted, userState);
        }
        
        private void OnGetMasjidKeyOperationCompleted(object arg) {
            if ((this.GetMasjidKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetMasjidKeyCompleted(this, new GetMasjidKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
        
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
    }
}
