namespace zalneRel.Web.FrmzalneRel_cysalinEstimate
{
    public partial class Modify2
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl editDiv;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell editTd00;
        protected global::System.Web.UI.WebControls.Label labtsbPayeeName01;
        protected global::System.Web.UI.WebControls.DropDownList ddloulOutlayCode01;
        protected global::System.Web.UI.WebControls.Label labtsbMoney01;
        protected global::System.Web.UI.WebControls.TextBox txttsbEstimateMoney01;
        protected global::System.Web.UI.WebControls.Label labzalneRelype01;
        protected global::System.Web.UI.WebControls.Label labtsbPassFlag01;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell editTd01;
        protected global::System.Web.UI.WebControls.CheckBox chkNo01;
        protected global::System.Web.UI.WebControls.CheckBox chkDel01;
        protected global::System.Web.UI.WebControls.Label labtsbPayeeName02;
        protected global::System.Web.UI.WebControls.DropDownList ddloulOutlayCode02;
        protected global::System.Web.UI.WebControls.Label labtsbMoney02;
        protected global::System.Web.UI.WebControls.TextBox txttsbEstimateMoney02;
        protected global::System.Web.UI.WebControls.Label labzalneRelype02;
        protected global::System.Web.UI.WebControls.Label labtsbPassFlag02;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell editTd02;
        protected global::System.Web.UI.WebControls.CheckBox chkNo02;
        protected global::System.Web.UI.WebControls.CheckBox chkDel02;
        protected global::System.Web.UI.WebControls.Panel Panel1;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnClose;
    }
}
