using System;
using System.Globalization;
using CytaTro.Utils;
using Xunit;

namespace MelteNex.Tests
{
    public class ResultTableTests
    {
        private static RUDataTable NewTable(params object[][] rows)
        {
            var table = new RUDataTable("processes");
            table.Columns.Add(new RUDataColumn("name", typeof(string)));
            table.Columns.Add(new RUDataColumn("n", typeof(int)));
            foreach (object[] row in rows)
            {
                table.Rows.Add(row);
            }
            return table;
        }

        [Fact]
        public void MergedTableSurvivesXmlRoundTripAndRowsReadByColumnName()
        {
            RUDataTable table = NewTable(new object[] { "alpha", 1 });
            table.Merge(NewTable(new object[] { "beta", 2 }));
            Assert.Same(table, table.Rows[1].Table);

            RUDataTable back = RUSerialization.Deserialize<RUDataTable>(table.ToXml());

            Assert.Equal("processes", back.Name);
            Assert.Equal(typeof(int), (Type)back.Columns[1].ColumnType);
            Assert.Equal(2, back.Rows.Count);
            Assert.Equal("alpha", back.Rows[0]["name"]);
            Assert.Equal(2, back.Rows[1].TryGetValue<int>("n"));
            Assert.Equal("beta", back.Rows[1].TryGetString("name"));
        }

        [Fact]
        public void MergeWithOtherColumnsThrowsAndAddsNothing()
        {
            RUDataTable table = NewTable(new object[] { "alpha", 1 });

            var fewer = new RUDataTable("other");
            fewer.Columns.Add(new RUDataColumn("name", typeof(string)));
            fewer.Rows.Add("x");
            RUDataTable otherCaption = NewTable(new object[] { "y", 2 });
            otherCaption.Columns[1].Caption = "Count";

            Assert.ThrowsAny<Exception>(() => table.Merge(fewer));
            Assert.ThrowsAny<Exception>(() => table.Merge(otherCaption));
            Assert.Single(table.Rows);
        }

        [Fact]
        public void TryGetValueConvertsInvariantlyAndFallsBackToDefault()
        {
            var table = new RUDataTable();
            table.Columns.Add(new RUDataColumn("num", typeof(string)));
            table.Columns.Add(new RUDataColumn("empty", typeof(string)));
            table.Columns.Add(new RUDataColumn("bad", typeof(string)));
            table.Columns.Add(new RUDataColumn("text", typeof(string)));
            table.Rows.Add("1.5", "", "abc", @"a\nb\tc\\d");
            RUDataRow row = table.Rows[0];

            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal(1.5, row.TryGetValue<double>("num"));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
            Assert.Equal(7, row.TryGetValue<int>("missing", 7));
            Assert.Equal(7, row.TryGetValue<int>("empty", 7));
            Assert.Null(row.TryGetValue<int?>("empty", 7));
            Assert.Equal(9, row.TryGetValue<int>("bad", 9));
            Assert.Equal("a" + Environment.NewLine + "b\tc\\d", row.TryGetString("text"));
        }
    }
}
