// Stand-in for nopCommerce's Nop.Data: a linq2db repository on SQLite, FluentMigrator table creation and
// migrations, and a plain in-memory store for the host's own entities.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using FluentMigrator;
using FluentMigrator.Builders.Create;
using FluentMigrator.Builders.Create.Table;
using FluentMigrator.Runner;
using LinqToDB;
using LinqToDB.Data;
using Microsoft.Extensions.DependencyInjection;
using Nop.Core;
using Nop.Data.Mapping;
using Nop.Data.Mapping.Builders;

namespace Nop.Data
{
    public static class DataSettings
    {
        /// <summary>The SQLite database of the host's process</summary>
        public static string ConnectionString { get; set; }
    }

    public interface IRepository<TEntity> where TEntity : BaseEntity
    {
        IQueryable<TEntity> Table { get; }
        Task<TEntity> GetByIdAsync(int? id);
        Task InsertAsync(TEntity entity);
        Task UpdateAsync(TEntity entity);
        Task DeleteAsync(TEntity entity);
    }

    public class EntityRepository<TEntity> : IRepository<TEntity>, IDisposable where TEntity : BaseEntity
    {
        private static readonly string _tableName = NameCompatibilityManager.GetTableName(typeof(TEntity));
        private readonly DataConnection _db = new(new DataOptions().UseSQLite(DataSettings.ConnectionString, LinqToDB.DataProvider.SQLite.SQLiteProvider.Microsoft));

        public IQueryable<TEntity> Table => _db.GetTable<TEntity>().TableName(_tableName);
        /// <summary>
        /// The lookup always goes to the database here, with no cache involved, unlike
        /// nopCommerce's repository, which can serve a lookup by id from the static cache.
        /// </summary>
        public Task<TEntity> GetByIdAsync(int? id) => Task.FromResult(Table.FirstOrDefault(e => e.Id == id));
        /// <summary>
        /// Insert, update and delete publish no entity events here. nopCommerce's repository
        /// publishes an inserted, updated or deleted event by default.
        /// </summary>
        public async Task InsertAsync(TEntity entity) => entity.Id = await _db.InsertWithInt32IdentityAsync(entity, _tableName);
        public Task UpdateAsync(TEntity entity) => _db.UpdateAsync(entity, _tableName);
        public Task DeleteAsync(TEntity entity) => _db.DeleteAsync(entity, _tableName);
        public void Dispose() => _db.Dispose();
    }

    /// <summary>The host's own entities (stores, customers, products, ...), kept in memory</summary>
    public class MemoryDataStore
    {
        private readonly ConcurrentDictionary<Type, object> _tables = new();

        public List<T> Table<T>() where T : BaseEntity => (List<T>)_tables.GetOrAdd(typeof(T), _ => new List<T>());

        public T Insert<T>(T entity) where T : BaseEntity
        {
            var table = Table<T>();
            lock (table)
            {
                entity.Id = table.Count == 0 ? 1 : table.Max(e => e.Id) + 1;
                table.Add(entity);
            }
            return entity;
        }
    }
}

namespace Nop.Data.Mapping
{
    public interface INameCompatibility
    {
        Dictionary<Type, string> TableNames { get; }
        Dictionary<(Type, string), string> ColumnName { get; }
    }

    public static class NameCompatibilityManager
    {
        /// <summary>The table name that an <see cref="INameCompatibility"/> of the entity's assembly gives, else the type name</summary>
        public static string GetTableName(Type type) => type.Assembly.GetTypes()
            .Where(t => typeof(INameCompatibility).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface)
            .SelectMany(t => ((INameCompatibility)Activator.CreateInstance(t)).TableNames)
            .Where(p => p.Key == type).Select(p => p.Value).FirstOrDefault() ?? type.Name;
    }
}

namespace Nop.Data.Mapping.Builders
{
    public abstract class NopEntityBuilder<TEntity> where TEntity : BaseEntity
    {
        public abstract void MapEntity(CreateTableExpressionBuilder table);
    }
}

namespace Nop.Data.Extensions
{
    public static class FluentMigratorExtensions
    {
        /// <summary>Creates the entity's table: Id, the columns its NopEntityBuilder maps, then a column for every other property</summary>
        public static CreateTableExpressionBuilder TableFor<TEntity>(this ICreateExpressionRoot root) where TEntity : BaseEntity
        {
            var table = (CreateTableExpressionBuilder)root.Table(NameCompatibilityManager.GetTableName(typeof(TEntity)));
            table.WithColumn(nameof(BaseEntity.Id)).AsInt32().PrimaryKey().Identity();

            var builderType = typeof(TEntity).Assembly.GetTypes().FirstOrDefault(t => typeof(NopEntityBuilder<TEntity>).IsAssignableFrom(t));
            if (builderType != null)
                ((NopEntityBuilder<TEntity>)Activator.CreateInstance(builderType)).MapEntity(table);

            foreach (var property in typeof(TEntity).GetProperties().Where(p => table.Expression.Columns.All(c => c.Name != p.Name)))
            {
                var column = table.WithColumn(property.Name);
                var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                var options = type == typeof(int) ? column.AsInt32()
                    : type == typeof(decimal) ? column.AsDecimal(18, 4)
                    : type == typeof(DateTime) ? column.AsDateTime2()
                    : type == typeof(bool) ? column.AsBoolean()
                    : column.AsString(int.MaxValue);
                if (type.IsValueType && type == property.PropertyType)
                    options.NotNullable();
                else
                    options.Nullable();
            }

            return table;
        }
    }
}

namespace Nop.Data.Migrations
{
    public enum MigrationProcessType
    {
        NoMatter,
        Installation
    }

    /// <summary>A FluentMigrator migration whose version is the ticks of its date</summary>
    public class NopMigrationAttribute(string dateTime, string description, MigrationProcessType targetMigrationProcess = MigrationProcessType.NoMatter)
        : MigrationAttribute(DateTime.ParseExact(dateTime, "yyyy/MM/dd HH:mm:ss:fffffff", CultureInfo.InvariantCulture).Ticks, description)
    {
        public MigrationProcessType TargetMigrationProcess { get; } = targetMigrationProcess;
    }

    public static class MigrationManager
    {
        public static void ApplyUpMigrations(Assembly assembly) => Run(assembly, runner => runner.MigrateUp());

        public static void ApplyDownMigrations(Assembly assembly) => Run(assembly, runner => runner.MigrateDown(0));

        private static void Run(Assembly assembly, Action<IMigrationRunner> action)
        {
            using var services = new ServiceCollection().AddFluentMigratorCore()
                .ConfigureRunner(rb => rb.AddSQLite().WithGlobalConnectionString(DataSettings.ConnectionString).ScanIn(assembly).For.Migrations())
                .BuildServiceProvider();
            action(services.GetRequiredService<IMigrationRunner>());
        }
    }
}
