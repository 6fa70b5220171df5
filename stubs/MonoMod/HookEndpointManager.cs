// Stand-in for MonoMod's HookGen endpoint manager: keeps the hooks added for a method; the stand-in game's hookable
// methods call through them.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace MonoMod.RuntimeDetour.HookGen
{
    public static class HookEndpointManager
    {
        private static readonly Dictionary<MethodBase, List<Delegate>> hooks = [];

        public static void Add(MethodBase method, Delegate hookDelegate)
        {
            if (!hooks.TryGetValue(method, out var methodHooks))
            {
                hooks[method] = methodHooks = [];
            }
            methodHooks.Add(hookDelegate);
        }

        /// <summary>
        /// Wraps orig in every hook added for the method, the last added outermost; wrap makes one hook's call, given
        /// the next inner call as its orig.
        /// </summary>
        internal static TOrig Wrap<TOrig>(MethodBase method, TOrig orig, Func<Delegate, TOrig, TOrig> wrap)
        {
            foreach (var hook in hooks.TryGetValue(method, out var methodHooks) ? methodHooks : [])
            {
                orig = wrap(hook, orig);
            }
            return orig;
        }
    }
}
