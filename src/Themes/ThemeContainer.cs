/*
 * Holds a single theme, replaced by each Register call. Both GetTheme overloads return it, the
 * action context being ignored, and return null before any registration.
 */
using Microsoft.AspNetCore.Mvc;
using Moonlit.DependencyInjection;
using System;

namespace Sysato.AspNetCore.WebConsole.Themes
{
    public class ThemeContainer : ISingletonDependency,IDisposable
    {
        private Theme _theme;

        public void Register(Theme theme)
        {          
            _theme = theme;
        }

        public Theme GetTheme()
        {
            return _theme;
        }

        public Theme GetTheme(ActionContext context)
        {
            return _theme;
        }

        public void Dispose()
        {
            
        }
    }
}
