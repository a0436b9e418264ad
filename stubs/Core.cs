// Stand-in for nopCommerce's Nop.Core: only the members the plugin calls, written from those calls.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Nop.Core.Domain.Customers;
using Nop.Core.Domain.Localization;
using Nop.Core.Domain.Stores;

namespace Nop.Core
{
    public abstract class BaseEntity
    {
        [LinqToDB.Mapping.PrimaryKey, LinqToDB.Mapping.Identity]
        public int Id { get; set; }
    }

    public interface IWebHelper
    {
        string GetStoreLocation();
    }

    public interface IStoreContext
    {
        Task<Store> GetCurrentStoreAsync();
        Task<int> GetActiveStoreScopeConfigurationAsync();
    }

    public interface IWorkContext
    {
        Task<Customer> GetCurrentCustomerAsync();
        Task<Language> GetWorkingLanguageAsync();
    }

    public interface IPagedList<T> : IList<T>
    {
        int TotalCount { get; }
    }

    public class PagedList<T> : List<T>, IPagedList<T>
    {
        /// <summary>Takes page <paramref name="pageIndex"/> of the source; works on linq2db and in-memory queries alike</summary>
        public PagedList(IQueryable<T> source, int pageIndex, int pageSize)
        {
            TotalCount = source.Count();
            AddRange(source.Skip(pageIndex * pageSize).Take(pageSize).ToList());
        }

        public int TotalCount { get; }
    }

    public static class QueryableExtensions
    {
        /// <summary>
        /// The whole query, count and page, runs synchronously before the finished task is
        /// returned. nopCommerce's version instead awaits asynchronous count and page queries.
        /// </summary>
        public static Task<IPagedList<T>> ToPagedListAsync<T>(this IQueryable<T> source, int pageIndex, int pageSize) =>
            Task.FromResult<IPagedList<T>>(new PagedList<T>(source, pageIndex, pageSize));
    }
}

namespace Nop.Core.Configuration
{
    public interface ISettings { }
}

namespace Nop.Core.Caching
{
    public class CacheKey(string key)
    {
        public string Key { get; } = key;
    }

    public interface IStaticCacheManager
    {
        CacheKey PrepareKeyForDefaultCache(CacheKey cacheKey, params object[] keyObjects);
        Task<T> GetAsync<T>(CacheKey key, Func<T> acquire);
    }

    public class MemoryCacheManager : IStaticCacheManager
    {
        private readonly ConcurrentDictionary<string, object> _items = new();

        public CacheKey PrepareKeyForDefaultCache(CacheKey cacheKey, params object[] keyObjects) =>
            new(string.Format(cacheKey.Key, keyObjects).ToLowerInvariant());

        /// <summary>
        /// Entries here are kept for the life of the process and never expire, unlike nopCommerce's
        /// static cache, where each key carries a cache time.
        /// </summary>
        public Task<T> GetAsync<T>(CacheKey key, Func<T> acquire) => Task.FromResult((T)_items.GetOrAdd(key.Key, _ => acquire()));
    }
}

namespace Nop.Core.Infrastructure
{
    public interface INopStartup
    {
        void ConfigureServices(IServiceCollection services, IConfiguration configuration);
        void Configure(IApplicationBuilder application);
        int Order { get; }
    }

    /// <summary>Resolves from the current request's scope, else from the scope a host task runs in</summary>
    public class EngineContext
    {
        public static EngineContext Current { get; } = new();

        public IServiceProvider ServiceProvider { get; set; }

        public T Resolve<T>() where T : class => (T)Resolve(typeof(T));

        public object Resolve(Type type) =>
            (new HttpContextAccessor().HttpContext?.RequestServices ?? ServiceProvider).GetRequiredService(type);
    }

    public interface INopFileProvider
    {
        string MapPath(string path);
        bool FileExists(string filePath);
        long FileLength(string path);
        void DeleteFile(string filePath);
        Task<byte[]> ReadAllBytesAsync(string filePath);
    }

    /// <summary>Maps "~/" to the application's base folder, where the plugin's files are copied</summary>
    public class NopFileProvider : INopFileProvider
    {
        public string MapPath(string path) => Path.Combine(AppContext.BaseDirectory, path.TrimStart('~', '/').Replace('/', Path.DirectorySeparatorChar));
        public bool FileExists(string filePath) => File.Exists(filePath);
        public long FileLength(string path) => new FileInfo(path).Length;
        public void DeleteFile(string filePath) => File.Delete(filePath);
        public Task<byte[]> ReadAllBytesAsync(string filePath) => File.ReadAllBytesAsync(filePath);
    }
}

namespace Nop.Core.Infrastructure.Mapper
{
    public interface IOrderedMapperProfile
    {
        int Order { get; }
    }

    public static class AutoMapperConfiguration
    {
        public static IMapper Mapper { get; private set; }

        /// <summary>Builds the mapper from every <see cref="IOrderedMapperProfile"/> in the given types</summary>
        public static void Init(IEnumerable<Type> types)
        {
            var profiles = types.Where(t => typeof(IOrderedMapperProfile).IsAssignableFrom(t) && !t.IsAbstract)
                .Select(t => (Profile)Activator.CreateInstance(t)).OrderBy(p => ((IOrderedMapperProfile)p).Order);
            Mapper = new MapperConfiguration(cfg => cfg.AddProfiles(profiles)).CreateMapper();
        }
    }
}
