/*
 * Serves enumeration members as option lists. On the first call it fills a static cache that maps
 * each type in EnumerationTypes.EnumTypes to a list of (Id, Name) options. Every call then looks
 * up the type named by the args alias.
 */
using Sysato.SelectOptions;
using Moonlit;
using Moonlit.DependencyInjection;
using Moonlit.Domain;
using System;
using System.Collections.Generic;

namespace Sysato.AspNetCore.WebConsole.DataOptions
{
    /// <summary>
    /// 枚举数据选项
    /// </summary>
    [TypeAlias("EnumDataOption")]
    public class EnumDataOption : IDataOptionProvider, ITransientDependency
    {
        /// <summary>
        /// Static, so it is shared by every transient instance. Once assigned, it is never rebuilt
        /// for the process's lifetime.
        /// </summary>
        private static Dictionary<Type, List<DataOptionDto>> _cache;

        /// <summary>
        /// 获取选项数据定义, 返回 null 值表示未找到指定数据选项, 返回空集合表示数据请求但数据不可用
        /// </summary>
        /// <param name="args">数据参数</param>
        /// <returns></returns>
        public List<DataOptionDto> GetData(string args)
        {
            // args is a type alias. An unknown alias, or a type not in the cache, makes the method
            // return null, which means not found.
            var type  =TypeAlias.GetType(args);

            if(_cache==null)
            {
                var enumTypes = EnumerationTypes.EnumTypes;
                var temp = new Dictionary<Type, List<DataOptionDto>>();

                foreach (var enumType in enumTypes)
                {
                    temp[enumType] = new List<DataOptionDto>();

                    var enumerations = Moonlit.Domain.Enumeration.GetAll(enumType);
                    foreach (Moonlit.Domain.Enumeration item in enumerations)
                    {
                        temp[enumType].Add(new DataOptionDto(item.Id, item.Name));
                    }
                }
                _cache = temp;
            }

            if (type != null && _cache.TryGetValue(type, out var options))
            {
                return options;
            }

            return null;
        }
    }
}
