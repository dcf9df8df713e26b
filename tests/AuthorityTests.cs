/*
 * Drives the rights dialog and the old-mode rights calls against the shared test database. Tests
 * in the Database collection share one server and run one after another, so each test adds its own
 * operator and those rows stay for later tests. Dialogs.Answer closes the message boxes and
 * returns their captions.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Stone.User.Tests
{
    [Collection("Database")]
    public class AuthorityTests
    {
        [Fact]
        public void RightsTreeSavesCheckedNodesOnEveryLevel()
        {
            // A fresh operator starts with no menu rights, so the tree loads with all four nodes
            // unchecked.
            F_UserInfo.Add("planner", "pw", "");
            using (frmAuthority authority = Open("planner"))
            {
                TreeView tree = Dialogs.Find<TreeView>(authority, "tv_Authority");
                Assert.Equal(new[] { "01", "0101", "0102", "0103" }, Nodes(tree).Select(n => n.Tag.ToString()));
                Assert.DoesNotContain(Nodes(tree), n => n.Checked);

                // Only the root and its second child are checked, and saving shows a single 提示
                // box.
                tree.Nodes[0].Checked = true;
                tree.Nodes[0].Nodes[1].Checked = true;
                Assert.Equal(new[] { "提示" }, Dialogs.Answer(DialogResult.OK, Dialogs.Find<Button>(authority, "b_save").PerformClick));
            }
            using (frmAuthority authority = Open("planner"))
            {
                TreeView tree = Dialogs.Find<TreeView>(authority, "tv_Authority");
                // Reopening reads the saved rights back, and the root's check did not spread to
                // 0101 or 0103.
                Assert.Equal(new[] { "01", "0102" }, Nodes(tree).Where(n => n.Checked).Select(n => n.Tag.ToString()));
            }
        }

        [Fact]
        public void UnknownOperatorShowsTheError()
        {
            frmAuthority authority = new frmAuthority();
            authority.Select_User_Name = "nobody";
            // Show runs Load at once, so the error box appears inside Answer and is answered
            // there.
            Assert.Equal(new[] { "错误" }, Dialogs.Answer(DialogResult.OK, authority.Show));
            Assert.Empty(Dialogs.Find<TreeView>(authority, "tv_Authority").Nodes);
            authority.Dispose();
        }

        [Fact]
        public void OldModeRightsReplaceAndVerifyAfterSignIn()
        {
            F_UserInfo.Add("auditor", "pw", "");
            DataTable rights = F_UserInfo.GetAuthority().Tables[0];
            Assert.Equal(new[] { "UserManager", "AlterPassword" }, rights.Rows.Cast<DataRow>().Select(r => r["Code"].ToString()));

            F_UserInfo.AddAuthorityList("auditor", Only(rights, "AlterPassword"));
            // As the assertion below shows, the second call replaces the list from the first, so
            // only UserManager remains.
            F_UserInfo.AddAuthorityList("auditor", Only(rights, "UserManager"));
            DataTable list = F_UserInfo.GetAuthorityList("auditor").Tables[0];
            Assert.Equal(new[] { "UserManager" }, list.Rows.Cast<DataRow>().Select(r => r["Code"].ToString()));

            F_UserInfo.Login("auditor", "pw");
            Assert.True(UserInfo.UserVerify("UserManager"));
            Assert.False(UserInfo.UserVerify("AlterPassword"));
        }

        private static frmAuthority Open(string name)
        {
            frmAuthority authority = new frmAuthority();
            authority.Select_User_Name = name;
            authority.Show();
            return authority;
        }

        private static IEnumerable<TreeNode> Nodes(TreeView tree)
        {
            // Flattens only two levels, the roots and then their direct children, which covers the
            // four-node menu tree.
            return tree.Nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(n.Nodes.Cast<TreeNode>()));
        }

        private static DataSet Only(DataTable rights, string code)
        {
            DataSet ds = new DataSet();
            ds.Tables.Add().Columns.Add("AuthorityID");
            // Builds the one-column AuthorityID set that AddAuthorityList takes, holding the ID of
            // the right with that Code; [0] throws when no right matches.
            ds.Tables[0].Rows.Add(rights.Select("[Code]='" + code + "'")[0]["ID"]);
            return ds;
        }
    }
}
