using System;
using System.Collections.Generic;
using System.Linq;
using CytaTro.Utils;
using Xunit;

namespace MelteNex.Tests
{
    public class CustomPropertyTests
    {
        private static RoyalCustomProperty Text(string id, string value) =>
            RoyalCustomProperty.CreateStringProperty(id, id, value);

        private static RoyalCustomProperty List(string id, params RoyalCustomProperty[] children) =>
            RoyalCustomProperty.CreateListProperty(id, id, children.ToList());

        [Fact]
        public void TypedValuesInsideAListSurviveXmlRoundTrip()
        {
            var when = new DateTime(2024, 2, 29, 13, 45, 10);
            var data = new byte[] { 0, 1, 2, 254, 255 };
            RoyalCustomProperty list = RoyalCustomProperty.CreateListProperty("L", "Server", new List<RoyalCustomProperty>
            {
                RoyalCustomProperty.CreateStringProperty("s", "Host", "srv<01> & co"),
                RoyalCustomProperty.CreateDateProperty("d", "Expires", when),
                RoyalCustomProperty.CreateBooleanProperty("b", "Active", true),
                RoyalCustomProperty.CreateDataProperty("x", "Key", data),
                RoyalCustomProperty.CreateURLProperty("u", "Site", "https://example.invalid/a?b=c&d=e"),
            });

            RoyalCustomProperty back = RoyalCustomProperty.FromXML(list.ToXML());

            Assert.Equal("Server", back.Name);
            List<RoyalCustomProperty> items = back.ListValue;
            Assert.Equal(new[] { "s", "d", "b", "x", "u" }, items.Select(p => p.ID));
            Assert.Equal("srv<01> & co", items[0].StringValue);
            Assert.Equal(when, items[1].DateValue);
            Assert.True(items[2].BooleanValue);
            Assert.Equal(data, items[3].DataValue);
            Assert.Equal("https://example.invalid/a?b=c&d=e", items[4].URLValue);
        }

        [Fact]
        public void CloneCopiesNestedListDeeply()
        {
            RoyalCustomProperty original = List("group", Text("host", "a"));

            var clone = (RoyalCustomProperty)original.Clone();
            clone.ListValue[0].StringValue = "b";

            Assert.Equal("a", original.ListValue[0].StringValue);
            Assert.Equal("b", clone.ListValue[0].StringValue);
        }

        [Fact]
        public void FlatteningLiftsChildrenOfEachNonEmptyListOneLevel()
        {
            RoyalCustomProperty inner = List("inner", Text("deep", "x"));
            RoyalCustomProperty first = List("first", Text("a", "1"), inner);
            var props = new List<RoyalCustomProperty>
            {
                first,
                Text("z", "tail"),
                List("second", Text("c", "3")),
                List("empty"),
                RoyalCustomProperty.CreateHeaderProperty("header", "Header"),
            };

            RoyalCustomProperty.ConvertToFlatCustomPropertyList(ref props);

            Assert.Equal(new[] { "first", "a", "inner", "z", "second", "c", "empty", "header" }, props.Select(p => p.ID));
            Assert.Empty(first.ListValue);
            Assert.Equal("deep", Assert.Single(inner.ListValue).ID);
        }

        [Fact]
        public void TemplateFromJsonReadsPropertiesAndStampsUnsetDatesWithNow()
        {
            const string json = @"{""Name"":""Linux server"",""ID"":""tpl-1"",""CustomImageName"":""Server"",""Properties"":[
                {""ID"":""p1"",""Name"":""Host"",""Type"":""String"",""Value"":""srv01""},
                {""ID"":""p2"",""Name"":""Bought"",""Type"":""Date"",""Value"":""01/15/2020 08:30:00""},
                {""ID"":""p3"",""Name"":""Expires"",""Type"":""Date"",""Value"":""""},
                {""ID"":""p4"",""Name"":""Checked"",""Type"":""Date"",""Value"":""not a date""},
                {""ID"":""p5"",""Name"":""OS"",""Type"":""String"",""Value"":""Debian"",""SuggestedValues"":[""Debian"",""Ubuntu""]}]}";
            DateTime before = DateTime.Now;

            RoyalCustomPropertyTemplate template = RoyalCustomPropertyTemplate.FromJSON(json);

            Assert.Equal("Linux server", template.Name);
            RoyalCustomProperty[] props = template.Properties.ToArray();
            Assert.Equal("srv01", props[0].StringValue);
            Assert.Equal(new DateTime(2020, 1, 15, 8, 30, 0), props[1].DateValue);
            Assert.InRange(props[2].DateValue, before, DateTime.Now);
            Assert.InRange(props[3].DateValue, before, DateTime.Now);
            Assert.Equal(new[] { "Debian", "Ubuntu" }, props[4].SuggestedValues);

            RoyalCustomProperty copy = template.ClonedProperties.First();
            copy.StringValue = "changed";
            Assert.Equal("srv01", template.Properties.First().StringValue);

            Assert.ThrowsAny<Exception>(() => RoyalCustomPropertyTemplate.FromJSON("{\"Name\": "));
        }
    }
}
