using System.Collections.Generic;

namespace MELDADEX.APP.DB
{
    /// <summary>
    /// One column of a list grid: its name in the list read, caption, type, options and
    /// relations.
    /// </summary>
    public class rrTableColumn
    {
        /// <summary>
        /// A column with no options.
        /// </summary>
        public rrTableColumn(string name, string caption, rrTableColumnType type)
            : this(name, caption, type, 0, null)
        {
        }

        /// <summary>
        /// A vOption column: with optionKind 0, options is the option list "a;b;c", whose
        /// positions are the column's values; with optionKind 1, it names the lookup table.
        /// </summary>
        public rrTableColumn(string name, string caption, rrTableColumnType type, int optionKind, string options)
        {
            Name = name;
            Caption = caption;
            Type = type;
            OptionKind = optionKind;
            Options = options;
            Relations = new Dictionary<string, rrTableRelation>();
        }

        /// <summary>
        /// The column name in the list read.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// The column heading.
        /// </summary>
        public string Caption { get; }

        /// <summary>
        /// How the grid shows the column.
        /// </summary>
        public rrTableColumnType Type { get; }

        /// <summary>
        /// 0 when Options is an option list, 1 when it names a lookup table.
        /// </summary>
        public int OptionKind { get; }

        /// <summary>
        /// The option list or the lookup table name; null for other columns.
        /// </summary>
        public string Options { get; }

        /// <summary>
        /// The relations of the column, by the name of the related field.
        /// </summary>
        public Dictionary<string, rrTableRelation> Relations { get; }

        /// <summary>
        /// Relates the column to another table's field, shown under name.
        /// </summary>
        public void AddRelation(string name, rrTableRelation relation)
        {
            Relations[name] = relation;
        }
    }
}
