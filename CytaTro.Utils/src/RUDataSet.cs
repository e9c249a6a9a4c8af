using System.Runtime.Serialization;

namespace CytaTro.Utils
{
    /// <summary>
    /// Named set of tables, keyed by table name.
    /// </summary>
    public class RUDataSet
    {
        public string Name { get; set; }

        public RUDataTableCollection Tables { get; set; }

        public RUDataSet() : this("")
        {
        }

        public RUDataSet(string name)
        {
            Name = name;
            Tables = new RUDataTableCollection();
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            foreach (var table in Tables.Values)
                table.Rows.Table = table;
        }
    }
}
