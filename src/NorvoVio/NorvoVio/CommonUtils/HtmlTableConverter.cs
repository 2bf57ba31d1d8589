using System.Collections.Generic;
using System.Text;
using System.Web;

namespace NorvoVio.CommonUtils
{
    /// <summary>
    /// Turns a list into an HTML table with a column for each public property, in declaration order
    /// </summary>
    public class HtmlTableConverter
    {
        public string ToHtmlTable<T>(List<T> list)
        {
            var properties = typeof(T).GetProperties();
            var html = new StringBuilder("<table><tr>");
            foreach (var property in properties)
                html.Append("<th>").Append(HttpUtility.HtmlEncode(property.Name)).Append("</th>");
            html.Append("</tr>");
            foreach (T item in list)
            {
                html.Append("<tr>");
                foreach (var property in properties)
                    html.Append("<td>").Append(HttpUtility.HtmlEncode(property.GetValue(item))).Append("</td>");
                html.Append("</tr>");
            }
            return html.Append("</table>").ToString();
        }
    }
}
