/*
 * Binds each entity type to one table or view name. All reading and writing comes from EntityBase,
 * so a new table needs only a subclass that passes its name.
 */
namespace Stone.Entity
{
    /// <summary>操作员</summary>
    public class Entity_t_Sys_User : EntityBase
    {
        public Entity_t_Sys_User() : base("t_Sys_User") { }
    }

    /// <summary>菜单</summary>
    public class Entity_t_Sys_Menu : EntityBase
    {
        public Entity_t_Sys_Menu() : base("t_Sys_Menu") { }
    }

    /// <summary>操作员的菜单权限</summary>
    public class Entity_t_Sys_Menu_Authority : EntityBase
    {
        public Entity_t_Sys_Menu_Authority() : base("t_Sys_Menu_Authority") { }
    }

    /// <summary>权限(旧系统模式)</summary>
    public class Entity_t_Sys_Authority : EntityBase
    {
        public Entity_t_Sys_Authority() : base("t_Sys_Authority") { }
    }

    /// <summary>操作员的权限(旧系统模式)</summary>
    public class Entity_t_Sys_AuthorityList : EntityBase
    {
        public Entity_t_Sys_AuthorityList() : base("t_Sys_AuthorityList") { }
    }

    /// <summary>操作员权限明细视图</summary>
    public class Entity_v_Sys_AuthorityList : EntityBase
    {
        /// <summary>
        /// This one names a view, and its Table property is built from the view's columns by the
        /// same 1=0 query.
        /// </summary>
        public Entity_v_Sys_AuthorityList() : base("v_Sys_AuthorityList") { }
    }
}
