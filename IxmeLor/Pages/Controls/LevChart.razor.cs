/*
 * Code-behind for a chart control that takes one teacher's yearly history, a click target and a
 * change callback as parameters, and adds no parameter logic of its own.
 */
using IxmeLor.Shared;
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;

namespace IxmeLor.Pages.Controls
{
    public partial class LevChart
    {
        [Parameter]
        public TeacherYearHistory Para { get; set; }
        [Parameter]
        public string ClickUrl { get; set; }
        [Parameter]
        public EventCallback<TeacherYearHistory> ParaChanged { get; set; }

        /// <summary>
        /// Only defers to the base, so parameter updates follow the default component flow.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
        }
    }
}
