<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Default.aspx.cs" Inherits="zalneRel.Web.FrmzalneRel_cysalinEstimate.Default" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>估列作業</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ObjectDataSource ID="ODS_codDepartName" runat="server" TypeName="ShareTable.DAO.codDepartDAO" SelectMethod="getList" />
        <asp:Panel ID="pnlSearch" runat="server">
            決標日期 <asp:TextBox ID="txttsbDecideDate" runat="server" placeholder="115/03/02" />
            承辦人 <asp:TextBox ID="txttsbWorkUserNo" runat="server" />
            文號 <asp:TextBox ID="txttsbApplyWordNum" runat="server" />
            單位 <asp:DropDownList ID="ddltsbWorkUnitNo" runat="server" DataSourceID="ODS_codDepartName"
                DataTextField="codDepartName" DataValueField="codDepartNo" AppendDataBoundItems="true">
                <asp:ListItem Value="">全部</asp:ListItem>
            </asp:DropDownList>
            計畫 <asp:DropDownList ID="ddltsbPlanCode" runat="server" />
            <br />
            委辦補助名稱 <asp:TextBox ID="txttsbTrustSubsidyName" runat="server" />
            受款人 <asp:TextBox ID="txttsbPayeeName" runat="server" />
            核定 <asp:DropDownList ID="ddltsbPassFlag" runat="server">
                <asp:ListItem Value="">全部</asp:ListItem>
                <asp:ListItem Value="1">Ｏ</asp:ListItem>
                <asp:ListItem Value="0">Ｘ</asp:ListItem>
            </asp:DropDownList>
            <asp:Button ID="btnSearch" runat="server" Text="查詢" OnClick="btnSearch_Click" />
            <asp:Button ID="btnSearchClear" runat="server" Text="清除" OnClick="btnSearchClear_Click" />
            <input type="button" id="btnEdit" value="估列" onclick="openEdit()" />
        </asp:Panel>
        <input type="hidden" id="hdfMenuID" runat="server" />
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" OnRowDataBound="GridView1_RowDataBound">
            <Columns>
                <asp:TemplateField HeaderText="選取">
                    <ItemTemplate><asp:LinkButton ID="hlkSelect" runat="server" Text="選取" OnClick="hlkSelect_Click" /></ItemTemplate>
                </asp:TemplateField>
                <asp:BoundField HeaderText="文號" DataField="cysalinApplyWordNum" />
                <asp:BoundField HeaderText="受款人" DataField="cysalinPayeeName" />
                <asp:BoundField HeaderText="核定金額" DataField="cysalinMoney" DataFormatString="{0:#,0}" />
                <asp:TemplateField HeaderText="撥款總額">
                    <ItemTemplate><asp:Label ID="lbltsbPayMoney" runat="server" /></ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="估列金額">
                    <ItemTemplate><asp:Label ID="lbltsbEstimateMoney" runat="server" /></ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="核定">
                    <ItemTemplate><asp:Label ID="lbltsbPassFlag" runat="server" /></ItemTemplate>
                </asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:Panel ID="divPagination" runat="server" />
        <script>
            // Page links from divPagination's attributes.
            (function () {
                var div = document.getElementById('divPagination');
                var size = +div.getAttribute('PageSize'), count = +div.getAttribute('ItemsCount'), index = +div.getAttribute('PageIndex');
                var menuID = encodeURIComponent(document.getElementById('hdfMenuID').value);
                for (var i = 0; size > 0 && i * size < count; i++) {
                    var link = document.createElement(i == index ? 'span' : 'a');
                    if (i != index) link.href = '?MenuID=' + menuID + '&pageIndex=' + i;
                    link.textContent = ' ' + (i + 1) + ' ';
                    div.appendChild(link);
                }
            })();
            // Opens the edit screen for the selected row ("V"); the row's tooltip is its key.
            function openEdit() {
                var rows = document.getElementById('GridView1') ? document.getElementById('GridView1').rows : [];
                for (var i = 0; i < rows.length; i++) {
                    var link = rows[i].querySelector('a[id*="hlkSelect"]');
                    if (!link || link.textContent != 'V') continue;
                    var k = rows[i].title.split('_');
                    var keys = { cysalinYear: +k[0], cysalinApplyNo: +k[1], cysalinApplySeq: +k[2], cysalinDecideNo: +k[3],
                        cysalinDecideSeq: +k[4], cysalinApplyWordNum: k.slice(5).join('_') };
                    location.href = 'Modify2.aspx?MenuID=' + encodeURIComponent(document.getElementById('hdfMenuID').value)
                        + '&FormStatus=Modify&Keys=' + encodeURIComponent(JSON.stringify(keys));
                    return;
                }
            }
        </script>
    </form>
</body>
</html>
