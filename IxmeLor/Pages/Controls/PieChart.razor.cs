/*
 * Pie chart component that can also be opened as a page, taking its integer value, label and color
 * from route segments; the color keeps its default when omitted.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace IxmeLor.Pages.Controls
{
    [Route("/piechart")]
    [Route("/piechart/{Value:int}")]
    [Route("/piechart/{Value:int}/{Txt}")]
    [Route("/piechart/{Value:int}/{Txt}/{Clr}")]
    public partial class PieChart : ComponentBase
    {
        [Parameter]
        public string Txt { get; set; }
        [Parameter]
        public int Value { get; set; }
        [Parameter]
        public string Clr { get; set; } = "#00acc1";
    }
}
