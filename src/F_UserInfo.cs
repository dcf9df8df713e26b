/*
 * Provides static operations on system users: listing, login, password change, enabling, adding,
 * deleting and replacing a user's permission sets. Every method builds filter strings for the
 * entity classes and passes user names through Quote, so embedded apostrophes stay inside the
 * quoted literal. Login, Password and Add all compare or store passwords in the form returned by
 * MyStrings.EncryptStr, so they must share that encoding. Login fills the static UserInfo fields
 * with the user's ID, name and permission table, while the two AddAuthority methods replace,
 * rather than merge, a user's existing permission rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Stone.Common;
using Stone.Entity;

namespace Stone.User
{
    /// <summary>
    /// 用户管理
    /// </summary>
    public class F_UserInfo
    {
        /// <summary>
        /// 管理员的数据
        /// </summary>
        /// <returns></returns>
        public static DataSet GetList()
        {
            Entity_t_Sys_User userEntity = new Entity_t_Sys_User();
            // Returns only enabled users, ordered by ID; GetListAll also returns disabled ones,
            // ordered by name.
            return userEntity.GetData("Name", "[Enabled]=1", "ID asc");
        }

        /// <summary>
        /// 获取权限的数据
        /// </summary>
        /// <returns></returns>
        public static DataSet GetAuthority()
        {
            Entity_t_Sys_Authority authority = new Entity_t_Sys_Authority();
            return authority.GetData("", "[IsShow]=1", "[Sort] asc");
        }

        /// <summary>
        /// 获取用户管理的数据
        /// </summary>
        /// <returns></returns>
        public static DataSet GetListAll()
        {
            Entity_t_Sys_User userEntity = new Entity_t_Sys_User();
            return userEntity.GetData("*", "1=1", "[Name] asc");
        }

        /// <summary>
        /// 登入
        /// </summary>
        /// <param name="UserName">用户名</param>
        /// <param name="Password">密码</param>
        /// <returns></returns>
        public static bool Login(string UserName, string Password)
        {
            // The typed password is encrypted first so it can be compared with the stored
            // encrypted value.
            Password = MyStrings.EncryptStr(Password);

            Entity_t_Sys_User entity = new Entity_t_Sys_User();
            DataSet dsData = entity.GetData("", "[Name]='" + Quote(UserName) + "' and [Password]='" + Quote(Password) + "' and [Enabled]=1", "ID asc");
            dsData.Tables[0].TableName = "User";
            // A wrong password, an unknown name or a disabled account all end here with an
            // exception, not a false return.
            if (dsData.Tables[0].Rows.Count == 0) throw new Exception("用户/密码输入不正确");

            Entity_v_Sys_AuthorityList entityList = new Entity_v_Sys_AuthorityList();
            DataSet lsData = entityList.GetData("[UserID]=" + dsData.Tables[0].Rows[0]["ID"].ToString());
            // The view's table is copied because a DataTable cannot belong to two DataSets at
            // once; the copy becomes the Authority table at index 1.
            dsData.Tables.Add(lsData.Tables[0].Copy());
            dsData.Tables[1].TableName = "Authority";

            if (dsData.Tables["User"].Rows.Count > 0)
            {
                UserInfo.UserID = Convert.ToInt32(dsData.Tables["User"].Rows[0]["ID"]);
                UserInfo.UserName = dsData.Tables["User"].Rows[0]["Name"].ToString();
                // Copied, so later changes to the DataSet built here do not alter the session's
                // permission table.
                UserInfo.Authority = dsData.Tables["Authority"].Copy();
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 修改密码
        /// <param name="UserName">用户名</param>
        /// <param name="Password">密码</param>
        /// <param name="PasswordNew">密码</param>
        /// </summary>
        public static void Password(string UserName, string Password,string PasswordNew)
        {
            Password = MyStrings.EncryptStr(Password);
            PasswordNew = MyStrings.EncryptStr(PasswordNew);

            Entity_t_Sys_User entity = new Entity_t_Sys_User();
            DataSet dsData = entity.GetData("", "[Name]='" + Quote(UserName) + "' and [Password]='" + Quote(Password) + "' and [Enabled]=1", "ID asc");
            // The old password must match and the account must be enabled before the new encrypted
            // value is written back through Edit.
            if (dsData.Tables[0].Rows.Count == 0) throw new Exception("旧密码不正确或该用户已经被禁用");
            dsData.Tables[0].Rows[0]["Password"] = PasswordNew;

            entity.Edit(dsData.Tables[0].Rows[0]);
        }

        /// <summary>
        /// 删除用户
        /// </summary>
        /// <param name="UserName">用户名</param>
        public static void Del(string UserName)
        {
            // The name admin is protected in any letter case, e.g. Admin or ADMIN.
            if (UserName.ToLower() == "admin") throw new Exception("admin 用户不能删除");

            Entity_t_Sys_User userEntity = new Entity_t_Sys_User();
            Entity_t_Sys_AuthorityList entity = new Entity_t_Sys_AuthorityList();

            DataSet dsData = userEntity.GetData("[Name]='" + Quote(UserName) + "'");
            if (dsData.Tables[0].Rows.Count > 0)
            {
                // The user ID is read into dsData before the deletion, so the permission rows can
                // still be removed by UserID afterwards; a name with no row is ignored.
                userEntity.Del("[Name]='" + Quote(UserName) + "'");
                entity.Del("[UserID]=" + dsData.Tables[0].Rows[0]["ID"].ToString());
            }            
        }

        /// <summary>
        /// 设置启用还是禁用
        /// </summary>
        /// <param name="UserName">用户名</param>
        /// <param name="Enabled">禁用还是启用</param>
        public static void Edit(string UserName, int Enabled)
        {
            Entity_t_Sys_User entity = new Entity_t_Sys_User();
            // Name is written back with its own value alongside Enabled, which takes the passed
            // integer as is.
            entity.Edit("[Name]='" + Quote(UserName) + "', [Enabled]=" + Enabled, "[Name]='" + Quote(UserName) + "'");            
        }

        /// <summary>
        /// 增加用户
        /// </summary>
        /// <param name="UserName">用户名</param>
        /// <param name="Password">密码</param>
        /// <param name="Memo">备注</param>
        public static void Add(string UserName, string Password,string Memo)
        {
            Entity_t_Sys_User userEntity = new Entity_t_Sys_User();
            // Names must be unique; a duplicate raises an exception before any row is built, and
            // new users start enabled.
            if (userEntity.GetData("[Name]='" + Quote(UserName) + "'").Tables[0].Rows.Count > 0) throw new Exception(UserName + " 已经存在");
            DataRow row = userEntity.Table.NewRow();
            row["Name"] = UserName;
            row["Password"] = MyStrings.EncryptStr(Password);
            row["Memo"] = Memo;
            row["Enabled"] = 1;
            userEntity.Add(row);
        }

        /// <summary>
        /// 增加用权限(按旧系统模式设置权限)
        /// </summary>
        /// <param name="UserName">用户名</param>
        /// <param name="dsData">包括AuthorityID的权限DataSet</param>
        public static void AddAuthorityList(string UserName, DataSet dsData)
        {
            Entity_t_Sys_User userEntity = new Entity_t_Sys_User();
            DataSet ds = userEntity.GetData("[Name]='" + Quote(UserName) + "'");
            if (ds.Tables[0].Rows.Count == 0) throw new Exception("用户名 " + UserName + " 在系统中不存在");

            Entity_t_Sys_AuthorityList entity = new Entity_t_Sys_AuthorityList();
            // Existing permission rows are deleted first, so the call replaces the whole set; an
            // empty dsData leaves the user with none.
            entity.Del("[UserID]=" + ds.Tables[0].Rows[0]["ID"].ToString());

            foreach (DataRow row in dsData.Tables[0].Rows)
            {
                DataRow newRow = entity.Table.NewRow();
                newRow["UserID"] = ds.Tables[0].Rows[0]["ID"].ToString();
                // Only the AuthorityID column of each input row is read.
                newRow["AuthorityID"] = row["AuthorityID"].ToString();
                entity.Add(newRow);
            }
        }

        /// <summary>
        /// 增加用权限(按权限树模式设置权限)
        /// </summary>
        /// <param name="UserName">用户名</param>
        /// <param name="TreeCodes">权限菜单树列表</param>
        public static void AddAuthorityTree(string UserName, List<string> TreeCodes)
        {
            Entity_t_Sys_User userEntity = new Entity_t_Sys_User();
            DataSet ds = userEntity.GetData("[Name]='" + Quote(UserName) + "'");
            if (ds.Tables[0].Rows.Count == 0) throw new Exception("用户名 " + UserName + " 在系统中不存在");

            Entity_t_Sys_Menu_Authority entity = new Entity_t_Sys_Menu_Authority();
            // Follows the same replace-all rule as AddAuthorityList, but for menu codes, which are
            // the values Init in F_Authority matches against node codes when ticking the tree.
            entity.Del("[UserID]=" + ds.Tables[0].Rows[0]["ID"].ToString());

            foreach (string row in TreeCodes)
            {
                DataRow newRow = entity.Table.NewRow();
                newRow["UserID"] = ds.Tables[0].Rows[0]["ID"].ToString();
                newRow["MenuCode"] = row;
                entity.Add(newRow);
            }
        }

        /// <summary>
        /// 查询用户权限明细
        /// </summary>
        /// <param name="UserName">用户名</param>
        /// <returns></returns>
        /// <remarks>DataSet有用户名、权限名、用户ID、权限ID四个字段。</remarks>
        public static DataSet GetAuthorityList(string UserName)
        {
            Entity_v_Sys_AuthorityList entity = new Entity_v_Sys_AuthorityList();
            // Filters the permission view by user name, not by ID.
            return entity.GetData("[Name]='" + Quote(UserName) + "'");
        }

        private static string Quote(string value)
        {
            // Doubles each apostrophe, e.g. O'Neil becomes O''Neil; null is passed through
            // unchanged.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
