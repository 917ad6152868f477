<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Modify2.aspx.cs" Inherits="zalneRel.Web.FrmzalneRel_cysalinEstimate.Modify2" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>估列作業</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ObjectDataSource ID="ODS_oulOutlayCode01" runat="server" TypeName="ShareTable.DAO.oulOutlayCodeDAO" SelectMethod="getList">
            <SelectParameters>
                <asp:Parameter Name="codCodeVer" Type="Int16" />
                <asp:Parameter Name="oulOutlayCode" Type="String" />
            </SelectParameters>
        </asp:ObjectDataSource>
        <asp:ObjectDataSource ID="ODS_oulOutlayCode02" runat="server" TypeName="ShareTable.DAO.oulOutlayCodeDAO" SelectMethod="getList">
            <SelectParameters>
                <asp:Parameter Name="codCodeVer" Type="Int16" />
                <asp:Parameter Name="oulOutlayCode" Type="String" />
            </SelectParameters>
        </asp:ObjectDataSource>
        <div id="editDiv" runat="server">
            <table border="1">
                <tr>
                    <th>類型</th><th>受款人</th><th>支出科目</th><th>核定金額</th><th>估列金額</th><th>狀態</th>
                    <td id="editTd00" runat="server">核定</td>
                    <th>刪除</th>
                </tr>
                <tr>
                    <td><asp:Label ID="labzalneRelype01" runat="server" /></td>
                    <td><asp:Label ID="labtsbPayeeName01" runat="server" /></td>
                    <td><asp:DropDownList ID="ddloulOutlayCode01" runat="server" DataSourceID="ODS_oulOutlayCode01"
                        DataTextField="oulOutlayName" DataValueField="oulOutlayCode" /></td>
                    <td><asp:Label ID="labtsbMoney01" runat="server" /></td>
                    <td><asp:TextBox ID="txttsbEstimateMoney01" runat="server" /></td>
                    <td><asp:Label ID="labtsbPassFlag01" runat="server" /></td>
                    <td id="editTd01" runat="server"><asp:CheckBox ID="chkNo01" runat="server" /></td>
                    <td><asp:CheckBox ID="chkDel01" runat="server" /></td>
                </tr>
                <tr>
                    <td><asp:Label ID="labzalneRelype02" runat="server" /></td>
                    <td><asp:Label ID="labtsbPayeeName02" runat="server" /></td>
                    <td><asp:DropDownList ID="ddloulOutlayCode02" runat="server" DataSourceID="ODS_oulOutlayCode02"
                        DataTextField="oulOutlayName" DataValueField="oulOutlayCode" /></td>
                    <td><asp:Label ID="labtsbMoney02" runat="server" /></td>
                    <td><asp:TextBox ID="txttsbEstimateMoney02" runat="server" /></td>
                    <td><asp:Label ID="labtsbPassFlag02" runat="server" /></td>
                    <td id="editTd02" runat="server"><asp:CheckBox ID="chkNo02" runat="server" /></td>
                    <td><asp:CheckBox ID="chkDel02" runat="server" /></td>
                </tr>
            </table>
        </div>
        <asp:Panel ID="Panel1" runat="server">
            <asp:Button ID="btnSave" runat="server" Text="儲存" OnClick="btnSave_Click" />
            <asp:Button ID="btnClose" runat="server" Text="關閉" UseSubmitBehavior="false" OnClientClick="goBack(); return false;" />
        </asp:Panel>
        <script>
            // Back to the list, which keeps its last search (WIN).
            function goBack() {
                var menuID = /[?&]MenuID=([^&]*)/.exec(location.search);
                location.href = 'Default.aspx?MenuID=' + (menuID ? menuID[1] : '') + '&WIN=1';
            }
        </script>
    </form>
</body>
</html>
