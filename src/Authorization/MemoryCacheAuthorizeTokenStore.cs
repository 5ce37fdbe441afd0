/*
 * Keeps each session's authorization token in the shared memory cache, under a key built by
 * prefixing the session id.
 */
using Microsoft.Extensions.Caching.Memory;

namespace Sysato.AspNetCore.WebConsole.Authorization
{
    public class MemoryCacheAuthorizeTokenStore : IAuthorizeTokenStore
    {
        private readonly IMemoryCache _cache;

        public MemoryCacheAuthorizeTokenStore(IMemoryCache cache)
        {
            _cache = cache;
        }

        public Passport.AuthorizeToken Get(string sid)
        {
            // Get and Set must build the same prefixed key; a session with no entry yields the
            // default, null.
            var key = "auth:" + sid;
            return _cache.Get<Passport.AuthorizeToken>(key);
        }

        public void Set(string sid, Passport.AuthorizeToken authorizeToken)
        {
            var key = "auth:" + sid;
            _cache.Set(key, authorizeToken);
        }
    }
}
