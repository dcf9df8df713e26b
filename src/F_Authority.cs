/*
 * Builds a checkable three-level menu tree for one user and ticks the menus that user already
 * holds. Init loads the visible menu rows through GetData and the user's granted menu codes
 * through GetAuthority. It then nests level-2 rows under level-1 rows, and level-3 rows under
 * level-2 rows, by code prefix, ordering each level by Sort. Each node carries its menu code in
 * Tag, and a node is checked when its code appears as a MenuCode in the user's grant rows.
 */
using System;
using System.Data;
using Stone.Entity;
using System.Windows.Forms;

namespace Stone.User
{
    /// <summary>
    /// 权限管理
    /// </summary>
    public class F_Authority
    {
        /// <summary>
        /// 初始化权限树
        /// </summary>
        /// <param name="leftTree">权限树Control</param>
        /// <param name="UserName">用户名</param>
        public static void Init(TreeView leftTree, string UserName)
        {
            leftTree.CheckBoxes = true;

            DataSet dsMenu = GetData();
            DataTable dtAuthority = GetAuthority(UserName);

            // Only level-1 rows become roots, and they are appended to whatever nodes the tree
            // already holds.
            foreach (DataRow row1 in dsMenu.Tables[0].Select("[Levels]=1","[Sort] asc"))
            {
                string str1 = row1["Code"].ToString();

                TreeNode tn1 = new TreeNode(row1["Name"].ToString(), 0, 1);
                // Menus with IsChild = 1 use image pair 2/3 instead of 0/1.
                if (Convert.ToInt32(row1["IsChild"]) == 1) tn1 = new TreeNode(row1["Name"].ToString(), 2, 3);
                tn1.Tag = row1["Code"].ToString();
                if (dtAuthority.Select("[MenuCode]='" + str1 + "'").Length > 0) tn1.Checked = true;

                // Children are matched by code prefix: with parent code 01, the level-2 codes 0101
                // and 0102 match while 0201 does not.
                foreach (DataRow row2 in dsMenu.Tables[0].Select("[Levels]=2 and [Code] like '" + str1 + "%'", "[Sort] asc"))
                {
                    string str2 = row2["Code"].ToString();

                    TreeNode tn2 = new TreeNode(row2["Name"].ToString(), 0, 1);
                    if (Convert.ToInt32(row2["IsChild"]) == 1) tn2 = new TreeNode(row2["Name"].ToString(), 2, 3);
                    tn2.Tag = row2["Code"].ToString();
                    if (dtAuthority.Select("[MenuCode]='" + str2 + "'").Length > 0) tn2.Checked = true;


                    foreach (DataRow row3 in dsMenu.Tables[0].Select("[Levels]=3 and [Code] like '" + str2 + "%'", "[Sort] asc"))
                    {
                        string str3 = row3["Code"].ToString();

                        TreeNode tn3 = new TreeNode(row3["Name"].ToString(), 0, 1);
                        if (Convert.ToInt32(row3["IsChild"]) == 1) tn3 = new TreeNode(row3["Name"].ToString(), 2, 3);
                        tn3.Tag = row3["Code"].ToString();
                        if (dtAuthority.Select("[MenuCode]='" + str3 + "'").Length > 0) tn3.Checked = true;

                        tn2.Nodes.Add(tn3);
                    }

                    tn1.Nodes.Add(tn2);
                }

                // Each node is attached only after its own children are filled, so every root
                // enters the tree complete.
                leftTree.Nodes.Add(tn1);
            }

            leftTree.ExpandAll();
        }


        /// <summary>
        /// 查询菜单的资料
        /// </summary>
        /// <returns></returns>
        private static DataSet GetData()
        {
            Entity_t_Sys_Menu entity = new Entity_t_Sys_Menu();
            return entity.GetData("[IsShow]=1");
        }

        /// <summary>
        /// 查询用户菜单的资料
        /// </summary>
        /// <param name="UserName">用户名</param>
        /// <returns></returns>
        private static DataTable GetAuthority(string UserName)
        {
            Entity_t_Sys_User userEntity = new Entity_t_Sys_User();
            Entity_t_Sys_Menu_Authority entity = new Entity_t_Sys_Menu_Authority();
            DataTable dt = userEntity.GetData("[Name]='" + (UserName == null ? null : UserName.Replace("'", "''")) + "'").Tables[0];
            // An unknown user name raises an exception rather than yielding an empty tree; the
            // first matching row's ID selects the grant rows.
            if (dt.Rows.Count == 0) throw new Exception(UserName + " 在系统中不存在");

            string strID = dt.Rows[0]["ID"].ToString();
            return entity.GetData("[UserID]=" + strID).Tables[0];
        }
    }
}
