<%--
  Stand-in for the system's sign-in, which is not part of this module: it signs a person in as the
  given user number, name, department and year (no password), in the session keys that
  Core.BaseForm.basePage reads, and then goes to ReturnUrl. The start links this folder into the
  web root as /stubs/.
  Example: /stubs/SignIn.aspx?UserNo=U001&UserName=王大明&UnitNo=D01&Year=115&ReturnUrl=/FrmzalneRel_cysalinEstimate/Default.aspx%3FMenuID%3DM001
--%>
<%@ Page Language="C#" %>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        Session["UserNo"] = Request.QueryString["UserNo"];
        Session["UserName"] = Request.QueryString["UserName"];
        Session["UnitNo"] = Request.QueryString["UnitNo"];
        Session["DefYear"] = Request.QueryString["Year"];
        string returnUrl = Request.QueryString["ReturnUrl"];
        if (!string.IsNullOrEmpty(returnUrl)) Response.Redirect(returnUrl);
        Response.Write(Server.HtmlEncode("Signed in as " + Session["UserNo"] + " for year " + Session["DefYear"] + "."));
    }
</script>
