/*
 * Exposes the "dynamicform" endpoint under the "api/sysato" web console route. Each call rebuilds,
 * by reflection, the metadata for every type registered with DynamicFormBuilder, so the response
 * reflects whatever was registered during module setup.
 */
using Sysato.AspNetCore.WebConsole;
using Sysato.AspNetCore.WebConsole.Widget;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Sysato.AspNetCore.WebConsole.DynamicForm
{
    /// <summary>
    /// 类型处理
    /// </summary>
    [WebConsoleController("api/sysato")]
    public class DynamicFormController : ControllerBase
    {
        private readonly IServiceProvider _serviceProvider;

        /// <summary>
        /// </summary>
        public DynamicFormController(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
        }

        /// <summary>
        /// 获取表单元数据
        /// </summary>
        /// <returns></returns>
        [Route("dynamicform")]
        public List<DynamicFormData> GetFormMetadata()
        {
            return DynamicFormBuilder.CreateAll();
        }
    }
}
