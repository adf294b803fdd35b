// Stand-in for SQLite4Unity3d (a Unity fork of sqlite-net), handing on to the served sqlite-net-pcl.
// sqlite-net finds [Ignore] and [MaxLength] through subclasses, but recognises only its own PrimaryKeyAttribute
// (by exact type); so every table whose [PrimaryKey] property is named "id" is mapped with CreateFlags.ImplicitPK,
// which sqlite-net applies to exactly that property. Each call below maps its type first, so the cached mapping
// always carries the right flags.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using SQLite;

namespace SQLite4Unity3d
{
    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKeyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property)]
    public class IgnoreAttribute : SQLite.IgnoreAttribute { }

    [AttributeUsage(AttributeTargets.Property)]
    public class MaxLengthAttribute : SQLite.MaxLengthAttribute
    {
        public MaxLengthAttribute(int length) : base(length) { }
    }

    public class SQLiteConnection : SQLite.SQLiteConnection
    {
        public SQLiteConnection(string databasePath, bool storeDateTimeAsTicks = false)
            : base(databasePath, storeDateTimeAsTicks) { }

        public int CreateTable<T>()
        {
            return (int)base.CreateTable(typeof(T), Map(typeof(T)).CreateFlags);
        }

        public new int DropTable<T>() { Map(typeof(T)); return base.DropTable<T>(); }
        public new int DeleteAll<T>() { Map(typeof(T)); return base.DeleteAll<T>(); }
        public new TableQuery<T> Table<T>() where T : new() { Map(typeof(T)); return base.Table<T>(); }
        public new T Get<T>(object pk) where T : new() { Map(typeof(T)); return base.Get<T>(pk); }

        public new int InsertOrReplace(object obj)
        {
            if (obj != null) Map(obj.GetType());
            return base.InsertOrReplace(obj);
        }

        public int InsertAll(IEnumerable objects)
        {
            foreach (var o in objects) { Map(o.GetType()); break; }
            return base.InsertAll(objects, true);
        }

        TableMapping Map(Type type)
        {
            var pk = type.GetProperties().FirstOrDefault(p => p.GetCustomAttribute<PrimaryKeyAttribute>() != null);
            if (pk != null && !string.Equals(pk.Name, "id", StringComparison.OrdinalIgnoreCase))
                throw new NotSupportedException("[PrimaryKey] is supported on a property named id only: " + type.Name + "." + pk.Name);
            return GetMapping(type, pk != null ? CreateFlags.ImplicitPK : CreateFlags.None);
        }
    }
}
