using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Transactions;
using Mono.Data.Sqlite;

namespace ShareTable
{
    /// <summary>
    /// 資料存取基底：SQL 一律以參數 (@p0, @p1 …) 帶值，查詢結果依欄位名稱對應到物件屬性。
    /// 沒有交易時每個指令各自開關連線；在 TransactionScope 內，同一交易的 DAO 共用一條連線
    /// (連線開啟時自動加入交易)，直到交易結束才關閉，使交易整筆確認或整筆復原。
    /// </summary>
    public class BaseDAO : IDisposable
    {
        /// <summary>
        /// 決標明細五個 key 的條件 (@p0 ~ @p4：年度、申請號、申請序號、決標號、決標序號)
        /// </summary>
        protected const string DecideDtlWhere = " WHERE cysalinYear = @p0 AND cysalinApplyNo = @p1 AND cysalinApplySeq = @p2"
            + " AND cysalinDecideNo = @p3 AND cysalinDecideSeq = @p4";

        private static readonly Dictionary<string, SqliteConnection> transConnections = new Dictionary<string, SqliteConnection>();

        private static SqliteConnection Open()
        {
            var conn = new SqliteConnection(ConfigurationManager.ConnectionStrings["zalneRel"].ConnectionString);
            conn.Open();
            return conn;
        }

        private static SqliteConnection TransConnection(Transaction trans)
        {
            string id = trans.TransactionInformation.LocalIdentifier;
            lock (transConnections)
            {
                SqliteConnection conn;
                if (transConnections.TryGetValue(id, out conn)) return conn;
                conn = Open();
                transConnections[id] = conn;
                trans.TransactionCompleted += (sender, e) =>
                {
                    lock (transConnections) transConnections.Remove(id);
                    conn.Dispose();
                };
                return conn;
            }
        }

        private static T Run<T>(string sql, object[] args, Func<SqliteCommand, T> work)
        {
            Transaction trans = Transaction.Current;
            SqliteConnection conn = (trans == null) ? Open() : TransConnection(trans);
            try
            {
                using (SqliteCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = sql;
                    for (int i = 0; i < args.Length; i++) cmd.Parameters.AddWithValue("@p" + i, args[i] ?? DBNull.Value);
                    return work(cmd);
                }
            }
            finally
            {
                if (trans == null) conn.Dispose();
            }
        }

        /// <summary>
        /// 查詢，每列對應為一個 TRow
        /// </summary>
        protected List<TRow> Query<TRow>(string sql, params object[] args) where TRow : new()
        {
            return Run(sql, args, cmd =>
            {
                var list = new List<TRow>();
                using (SqliteDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var row = new TRow();
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            PropertyInfo prop = typeof(TRow).GetProperty(reader.GetName(i));
                            if (prop == null || reader.IsDBNull(i)) continue;
                            Type type = Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType;
                            prop.SetValue(row, Convert.ChangeType(reader.GetValue(i), type, CultureInfo.InvariantCulture));
                        }
                        list.Add(row);
                    }
                }
                return list;
            });
        }

        /// <summary>
        /// 查詢單一值
        /// </summary>
        protected object Scalar(string sql, params object[] args)
        {
            return Run(sql, args, cmd => cmd.ExecuteScalar());
        }

        protected int Execute(string sql, params object[] args)
        {
            return Run(sql, args, cmd => cmd.ExecuteNonQuery());
        }

        public virtual void Dispose()
        {
        }
    }

    /// <summary>
    /// 可寫入的資料表 (表名即 T 的類別名稱，欄位即 T 的屬性)：追蹤 getData/getList 傳回的物件，
    /// Save() 寫入修改、新增 (Add) 與刪除 (Del) 的資料
    /// </summary>
    public class BaseDAO<T> : BaseDAO where T : class, new()
    {
        private static readonly PropertyInfo[] props = typeof(T).GetProperties();
        private readonly string[] keyNames;
        private readonly List<KeyValuePair<T, object[]>> tracked = new List<KeyValuePair<T, object[]>>();
        private readonly List<T> added = new List<T>();
        private readonly List<T> deleted = new List<T>();

        protected BaseDAO(params string[] keyNames)
        {
            this.keyNames = keyNames;
        }

        private static object[] Values(T item)
        {
            return props.Select(p => p.GetValue(item)).ToArray();
        }

        /// <summary>
        /// 查詢並追蹤傳回的物件
        /// </summary>
        protected List<T> Track(string sql, params object[] args)
        {
            List<T> list = Query<T>(sql, args);
            foreach (T item in list) tracked.Add(new KeyValuePair<T, object[]>(item, Values(item)));
            return list;
        }

        public void Add(T item)
        {
            added.Add(item);
        }

        public void Del(T item)
        {
            deleted.Add(item);
        }

        /// <summary>
        /// 以 key 欄位為條件的 WHERE，參數從 @p{start} 起
        /// </summary>
        private string KeyWhere(int start)
        {
            return " WHERE " + string.Join(" AND ", keyNames.Select((k, i) => k + " = @p" + (start + i)));
        }

        private object[] KeyValues(object[] values)
        {
            return keyNames.Select(k => values[Array.FindIndex(props, p => p.Name == k)]).ToArray();
        }

        /// <summary>
        /// 寫入修改、新增與刪除的資料
        /// </summary>
        public void Save()
        {
            string table = typeof(T).Name;
            foreach (T item in deleted)
                Execute("DELETE FROM " + table + KeyWhere(0), KeyValues(Values(item)));
            foreach (var entry in tracked.Where(x => !deleted.Contains(x.Key)))
            {
                object[] values = Values(entry.Key);
                if (values.SequenceEqual(entry.Value)) continue;
                string sets = string.Join(", ", props.Select((p, i) => p.Name + " = @p" + i));
                Execute("UPDATE " + table + " SET " + sets + KeyWhere(props.Length), values.Concat(KeyValues(entry.Value)).ToArray());
            }
            foreach (T item in added)
                Execute("INSERT INTO " + table + " (" + string.Join(", ", props.Select(p => p.Name)) + ") VALUES ("
                    + string.Join(", ", props.Select((p, i) => "@p" + i)) + ")", Values(item));

            tracked.RemoveAll(x => deleted.Contains(x.Key));
            for (int i = 0; i < tracked.Count; i++) tracked[i] = new KeyValuePair<T, object[]>(tracked[i].Key, Values(tracked[i].Key));
            foreach (T item in added) tracked.Add(new KeyValuePair<T, object[]>(item, Values(item)));
            added.Clear();
            deleted.Clear();
        }

        public override void Dispose()
        {
            tracked.Clear();
            added.Clear();
            deleted.Clear();
        }
    }
}
