/*
 * Immutable set of project fields whose display text is the optional Id followed by the Label.
 * That text is tokenized once, through Utils.Tokenize, when the object is built.
 */
using System.Collections.Generic;

namespace CadExporter
{
    public class ProjectBlock
    {
        public string Project { get; }
        public string Code { get; }
        public string Label { get; }
        public string Customer { get; }
        public string Name { get; }
        public long? Id { get; }

        public List<string> TokenizedLabel { get; }

        public ProjectBlock(string project, string code, string label, string customer, string name, long? id)
        {
            Project = project;
            Code = code;
            Label = label;
            Customer = customer;
            Name = name;
            Id = id;
            // Built from ToString, so the tokens include the Id when present: Id 42 with Label
            // "Frame" gives "42 - Frame".
            TokenizedLabel = Utils.Tokenize(ToString());
        }

        public override string ToString()
        {
            return (Id.HasValue? Id + " - ": "") + Label;
        }

        /// <summary>
        /// Shared instance with no Id, so its ToString has no Id prefix.
        /// </summary>
        public static readonly ProjectBlock EmptyBlock = new ProjectBlock("", "", "", "", "", null);
    }
}
