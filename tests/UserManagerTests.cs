/*
 * Runs the operator manager form and the F_UserInfo calls behind it: an operator is added through
 * the form, then disabled, re-enabled and deleted from the list, and deleting admin, adding
 * duplicates and quoted names are also covered. Row finds a list entry by its text, and Click
 * selects that entry, presses a button and answers with Yes.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Stone.User.Tests
{
    /// <summary>
    /// Sharing the Database collection keeps xUnit from running these tests in parallel with the
    /// other database tests, since they change the same stored state.
    /// </summary>
    [Collection("Database")]
    public class UserManagerTests
    {
        [Fact]
        public void AddedOperatorSignsIn()
        {
            using (frmUserManager manager = new frmUserManager())
            {
                manager.Show();
                Dialogs.Find<TextBox>(manager, "t_username").Text = "clerk";
                // The padded password is trimmed when stored, so the later login with plain pw1
                // succeeds.
                Dialogs.Find<TextBox>(manager, "t_password").Text = " pw1 ";
                Dialogs.Find<TextBox>(manager, "t_usermemo").Text = "仓管";

                Assert.Equal(new[] { "提示" }, Dialogs.Answer(DialogResult.OK, Dialogs.Find<Button>(manager, "b_AddUser").PerformClick));

                ListViewItem row = Row(manager, "clerk");
                // Column 1 holds the enabled status and column 2 the memo.
                Assert.Equal("允许", row.SubItems[1].Text);
                Assert.Equal("仓管", row.SubItems[2].Text);
            }
            Assert.True(F_UserInfo.Login("clerk", "pw1"));
        }

        [Fact]
        public void DisableEnableAndDeleteFromTheList()
        {
            F_UserInfo.Add("temp", "pw", "");
            using (frmUserManager manager = new frmUserManager())
            {
                manager.Show();

                Click(manager, "temp", "b_enabled0");
                Assert.Equal("禁用", Row(manager, "temp").SubItems[1].Text);
                // A disabled operator makes Login throw rather than return false.
                Assert.Throws<Exception>(() => F_UserInfo.Login("temp", "pw"));

                Click(manager, "temp", "b_enabled1");
                Assert.Equal("允许", Row(manager, "temp").SubItems[1].Text);
                Assert.True(F_UserInfo.Login("temp", "pw"));

                Click(manager, "temp", "b_DelUser");
                Assert.Null(Row(manager, "temp"));
            }
        }

        [Fact]
        public void AdminAndDuplicatesAreRefused()
        {
            using (frmUserManager manager = new frmUserManager())
            {
                manager.Show();
                // Deleting admin first asks for confirmation, then, after Yes, reports an error
                // and keeps the row.
                Assert.Equal(new[] { "询问", "错误" }, Click(manager, "admin", "b_DelUser"));
                Assert.NotNull(Row(manager, "admin"));
            }
            // The data layer refuses too, here with the name in capitals.
            Assert.Throws<Exception>(() => F_UserInfo.Del("ADMIN"));

            F_UserInfo.Add("twice", "pw", "");
            Exception duplicate = Assert.Throws<Exception>(() => F_UserInfo.Add("twice", "other", ""));
            Assert.Equal("twice 已经存在", duplicate.Message);
        }

        [Fact]
        public void QuotesInNamesStayValues()
        {
            F_UserInfo.Add("O'Neil", "it's", "");
            Assert.True(F_UserInfo.Login("O'Neil", "it's"));
            F_UserInfo.Del("O'Neil");
            // DataTable.Select needs the quote doubled inside the filter, and an empty result
            // shows the delete matched the quoted name.
            Assert.Empty(F_UserInfo.GetListAll().Tables[0].Select("[Name]='O''Neil'"));
        }

        private static ListViewItem Row(frmUserManager manager, string name)
        {
            // FirstOrDefault gives null when no row matches, which the delete check relies on.
            return Dialogs.Find<ListView>(manager, "lst_User").Items.Cast<ListViewItem>().FirstOrDefault(i => i.Text == name);
        }

        /// <summary>
        /// Selects the operator's row, clicks the button and answers Yes; returns the captions.
        /// </summary>
        private static System.Collections.Generic.List<string> Click(frmUserManager manager, string name, string button)
        {
            Row(manager, name).Selected = true;
            return Dialogs.Answer(DialogResult.Yes, Dialogs.Find<Button>(manager, button).PerformClick);
        }
    }
}
