/*
 * One lazily made DbContext per thread, never disposed, that every service uses. It reads
 * DBHelper.ConnectString when first used on a thread, so the connection string must be set before
 * that thread's first query. The model only declares keys, and each entity enters the model
 * through its HasKey call here.
 */
using System;
using BrateRex.Qx.Module.Common.Domain;
using BrateRex.Qx.Permit.Domain;
using BrateRex.Qx.Resource.Domain;
using Microsoft.EntityFrameworkCore;

namespace BrateRex.Qx.ORM.OpenAccess
{
    /// <summary>
    /// 所有服务共用的数据上下文（每个线程一个）；查询不跟踪实体，读到的总是数据库中的数据，修改过的实体须经 Update 保存
    /// </summary>
    public class QxContext : DbContext
    {
        /// <summary>
        /// A ThreadStatic field's initializer would run for one thread only, so the getter below
        /// creates each thread's context on demand.
        /// </summary>
        [ThreadStatic]
        private static QxContext current;

        public static QxContext Current
        {
            get { return current ?? (current = new QxContext()); }
        }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // A fixed server version means EF does not connect to detect one.
            optionsBuilder.UseMySql(DBHelper.ConnectString, new MariaDbServerVersion(new Version(10, 11)),
                b => b.EnableStringComparisonTranslations())
                .UseQueryTrackingBehavior(QueryTrackingBehavior.NoTracking);
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<C_USER>().HasKey(o => o.US_CODE);
            modelBuilder.Entity<T_ACCOUNT>().HasKey(o => o.ACCOUNT_NAME);
            modelBuilder.Entity<T_ACCOUNT_GROUP>().HasKey(o => new { o.ACCOUNT_NAME, o.GROUP_NAME, o.GROUP_COMPANY });
            modelBuilder.Entity<LU_SD_RO>().HasKey(o => o.SD_RO_ID);
            modelBuilder.Entity<LK_SD_RO>().HasKey(o => o.SD_RO_RE_ID);
            modelBuilder.Entity<LK_US_SD_RO>().HasKey(o => new { o.US_SD_RE_ID, o.US_SD_US_ID });
            // Same shape and key as LK_US_SD_RO, mapped to its own table.
            modelBuilder.Entity<LK_US_SD_RO_GQL>().HasKey(o => new { o.US_SD_RE_ID, o.US_SD_US_ID });
            modelBuilder.Entity<LK_US_ZY>().HasKey(o => new { o.US_ZY_US_ID, o.US_ZY_ZY_ID, o.COMPANYID });
            modelBuilder.Entity<LK_US_ST>().HasKey(o => new { o.US_ST_US_ID, o.US_ST_ST_ID, o.COMPANYID });
            modelBuilder.Entity<LU_SD_TY>().HasKey(o => o.LU_CODE);
        }
    }
}
