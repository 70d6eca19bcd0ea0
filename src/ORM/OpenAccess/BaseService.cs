/*
 * Generic reads and writes for one entity type through the thread's shared QxContext. Queries run
 * untracked, so the write methods attach the given objects as Added, Modified or Deleted; with
 * commit false the change waits in the shared context and is saved by the next committing call of
 * any service on the same thread. Commit clears the tracker even when saving throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;

namespace BrateRex.Qx.ORM.OpenAccess
{
    /// <summary>
    /// 实体服务基类：所有服务共用一个上下文，提交（commit 为 true）时保存上下文中所有未保存的修改
    /// </summary>
    public class BaseService<T> where T : class
    {
        /// <summary>
        /// Read on every use, so all services on one thread work on the same context.
        /// </summary>
        protected QxContext Context
        {
            get { return QxContext.Current; }
        }

        public IList<T> GetList(Expression<Func<T, bool>> where)
        {
            return Context.Set<T>().Where(where).ToList();
        }

        public T GetOne(Expression<Func<T, bool>> where)
        {
            return Context.Set<T>().FirstOrDefault(where);
        }

        public void Add(T entity, bool commit)
        {
            Context.Add(entity);
            Commit(commit);
        }

        public void Add(IList<T> entities, bool commit)
        {
            Context.AddRange(entities);
            Commit(commit);
        }

        public void Update(T entity, bool commit)
        {
            Context.Update(entity);
            Commit(commit);
        }

        public void Delete(IList<T> entities, bool commit)
        {
            Context.RemoveRange(entities);
            Commit(commit);
        }

        /// <summary>
        /// 按SQL语句查询，按列名映射到 TR 的属性
        /// </summary>
        public IList<TR> GetListBySQL<TR>(string sql)
        {
            return Context.Database.SqlQueryRaw<TR>(sql).ToList();
        }

        /// <summary>
        /// 返回SQL语句第一行第一列的值
        /// </summary>
        public TR GetCountBySQL<TR>(string sql)
        {
            Context.Database.OpenConnection();
            try
            {
                using (var cmd = Context.Database.GetDbConnection().CreateCommand())
                {
                    cmd.CommandText = sql;
                    // An unboxing cast: TR must be the exact type the provider returns, such as
                    // long for a MySQL count(*).
                    return (TR)cmd.ExecuteScalar();
                }
            }
            finally
            {
                Context.Database.CloseConnection();
            }
        }

        /// <summary>
        /// 保存后清空上下文，之后可再次 Update 同一主键的实体
        /// </summary>
        private void Commit(bool commit)
        {
            if (!commit)
                return;
            try
            {
                Context.SaveChanges();
            }
            finally
            {
                // Clearing in finally also drops the changes of a failed save, so a later commit
                // does not retry them.
                Context.ChangeTracker.Clear();
            }
        }
    }
}
