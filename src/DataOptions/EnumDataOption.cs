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
        private static Dictionary<Type, List<DataOptionDto>> _cash;

        /// <summary>
        /// 获取选项数据定义, 返回 null 值表示未找到指定数据选项, 返回空集合表示数据请求但数据不可用
        /// </summary>
        /// <param name="args">数据参数</param>
        /// <returns></returns>
        public List<DataOptionDto> GetData(string args)
        {
            var type  =TypeAlias.GetType(args);

            if(_cash==null)
            {
                var EnumerationTypesEnumTypes = EnumerationTypes.EnumTypes;
                var temp = new Dictionary<Type, List<DataOptionDto>>();

                foreach (var eType in EnumerationTypesEnumTypes)
                {
                    temp[eType] = new List<DataOptionDto>();

                    var eitem = Moonlit.Domain.Enumeration.GetAll(eType);
                    foreach (Moonlit.Domain.Enumeration item in eitem)
                    {
                        temp[eType].Add(new DataOptionDto(item.Id, item.Name));
                    }
                }
                _cash = temp;
            }

            if (type != null && _cash.TryGetValue(type, out var options))
            {
                return options;
            }

            return null;
        }
    }
}
