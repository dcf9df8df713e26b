/*
 * Drives the SQL Server settings form through a passing and a failing connection test, then saves
 * padded values and checks the stored config and the built connection string.
 */
using System.Windows.Forms;
using Stone.Common;
using Xunit;

namespace Stone.User.Tests
{
    [Collection("Database")]
    public class SqlServerTests
    {
        [Fact]
        public void TestConnectsWithTheSettingsAndSaveKeepsThem()
        {
            using (frmSqlServer link = new frmSqlServer())
            {
                link.Show();
                Assert.Equal("sa", Dialogs.Find<TextBox>(link, "txtPassword").Text);
                Button test = Dialogs.Find<Button>(link, "btnTest");
                // Answer closes each message box with OK and returns their captions in order; a
                // passing test shows one box with an empty caption.
                Assert.Equal(new[] { "" }, Dialogs.Answer(DialogResult.OK, test.PerformClick));

                Dialogs.Find<TextBox>(link, "txtPassword").Text = "wrong";
                Assert.Equal(new[] { "错误" }, Dialogs.Answer(DialogResult.OK, test.PerformClick));

                // The spaces check that saving trims the password, since the connection string
                // must end up with pwd=sa.
                Dialogs.Find<TextBox>(link, "txtPassword").Text = " sa ";
                Dialogs.Find<TextBox>(link, "txtTimeOut").Text = "20";
                Dialogs.Answer(DialogResult.OK, Dialogs.Find<Button>(link, "btnOK").PerformClick);
            }
            Assert.NotEqual("sa", MyAppconfig.ReadValue("SqlPwd"));
            Assert.EndsWith("pwd=sa;initial catalog=SampleWmsDb;data source=" + MyAppconfig.ReadValue("SqlServer") + ";TimeOut=20", UserInfo.sqlconnstring());
        }
    }
}
