/*
 * Writes Graphviz DOT node declarations whose labels are HTML-like tables, one per component. For
 * every input and output node it records the "node:port" string by which edges can address that
 * node's cell. AppendComponent picks the layout from the table direction and passes the shared
 * identifier dictionary through by ref.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace GHGit.Core.Data.Graph
{
    internal static class DotVisualizer
    {
        private const string OUTER_TABLE_HEADER = "<table border=\"1\" cellborder=\"0\" cellspacing=\"0\" style=\"rounded\">";
        private const string INNER_TABLE_HEADER = "<table border=\"0\" cellborder=\"0\" cellspacing=\"0\">";

        private static void CreateComponentLTR(
            this StringBuilder builder,
            IEnumerable<Node> inputs,
            Node component,
            IEnumerable<Node> outputs,
            string style,
            ref Dictionary<System.Guid, string> identifiers)
        {
            builder.AppendLine($"{component.GetDotId()} [label=<");
            // The style is spliced in by replacing every '>' in the header with a space and the
            // style, and the '>' is then appended again. The header holds a single '>', so a style
            // of color="red" yields the header's attributes followed by color="red".
            builder.AppendLine($"{OUTER_TABLE_HEADER.Replace(">", $" {style}")}>");
            builder.AppendLine("<tr>");

            // Add input data if it exists.
            if (inputs.Count() > 0)
            {
                builder.AppendLine($"<td>{INNER_TABLE_HEADER}");
                foreach (var input in inputs)
                {
                    builder.AppendLine($"<tr><td port=\"{input.GetDotId()}\">{input.GetShortName()}</td></tr>");
                    // Dictionary.Add throws ArgumentException if a node Id is already present, so
                    // each port node may be registered once per dictionary. The value uses DOT's
                    // node:port form.
                    identifiers.Add(input.Id, $"{component.GetDotId()}:{input.GetDotId()}");
                }
                builder.AppendLine($"</table></td>");
            }

            // Add component.
            builder
                .AppendLine($"<td>{OUTER_TABLE_HEADER}")
                .AppendLine($"<tr><td>{component.GetShortName()}</td></tr>")
                .AppendLine($"</table></td>");

            // Add output data if it exists.
            if (outputs.Count() > 0)
            {
                builder.AppendLine($"<td>{INNER_TABLE_HEADER}");
                foreach (var output in outputs)
                {
                    builder.AppendLine($"<tr><td port=\"{output.GetDotId()}\">{output.GetShortName()}</td></tr>");
                    identifiers.Add(output.Id, $"{component.GetDotId()}:{output.GetDotId()}");
                }
                builder.AppendLine($"</table></td>");
            }

            // Closes the single row and the outer table, then the HTML label and the node
            // statement.
            builder.AppendLine("</tr></table>");
            builder.AppendLine($">];");
        }

        private static void CreateComponentTTB(
            this StringBuilder builder,
            IEnumerable<Node> inputs,
            Node component,
            IEnumerable<Node> outputs,
            string style,
            ref Dictionary<Guid, string> identifiers)
        {
            builder.AppendLine($"{component.GetDotId()} [label=<");
            builder.AppendLine(OUTER_TABLE_HEADER);
        }

        /// <summary>
        /// Any direction other than the two handled values writes nothing and sets the caller's
        /// dictionary to null, which is why identifiers is passed by ref.
        /// </summary>
        internal static void AppendComponent(
            this StringBuilder builder,
            IEnumerable<Node> inputs,
            Node component,
            IEnumerable<Node> outputs,
            ComponentTableDirection direction,
            string style,
            ref Dictionary<Guid, string> identifiers)
        {
            switch (direction)
            {
                case ComponentTableDirection.LeftToRight:
                    CreateComponentLTR(builder, inputs, component, outputs, style, ref identifiers);
                    break;
                case ComponentTableDirection.TopToBottom:
                    CreateComponentTTB(builder, inputs, component, outputs, style, ref identifiers);
                    break;
                default:
                    identifiers = null;
                    return;
            }
        }
    }
}
