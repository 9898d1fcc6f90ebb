/*
 * Tests DsQuery, a fluent builder that adds SQL text to WhereClause one call at a time. Each typed
 * field call names a column on an alias built from the field name plus "__s". BuildFieldJoins
 * later emits one JOIN per distinct field name. Values are formatted by field type, text values
 * get their apostrophes doubled, and the Like-style helpers add the % wildcards.
 */
using System;
using System.Collections.Generic;
using Ellelor.Halide;
using Xunit;

namespace Ellelor.Halide.Tests
{
    public class DsQueryTests
    {
        [Fact]
        public void BuildsWhereClauseAndFieldJoins()
        {
            var q = new DsQuery(new DataStore())
                .IsType("page").And().IsPrivate(false).And().GroupBegin()
                .TextField("Title").StartsWith("O'Neil").Or().IntField("Age").Between(18, 30)
                .GroupEnd();

            // "O'Neil" becomes 'O''Neil%': the apostrophe is doubled and StartsWith appends %.
            // GroupBegin and GroupEnd add the parentheses around the OR.
            Assert.Equal("ot.[object_type] = 'page' AND o.[object_is_private] = 0 AND ([Title__s].[text_value] LIKE 'O''Neil%'"
                + " OR [Age__s].[int_value] BETWEEN 18 AND 30)", q.WhereClause);

            var joined = new List<string> { "Age" };
            // "Age" is already in the list, so only Title's join comes back. Each join ends in
            // "\r\n" and ties the alias to the row through fk_property_object_id.
            Assert.Equal("JOIN [dbo].[properties_text] Title__s ON Title__s.[property_name] = 'Title' AND Title__s.[fk_property_object_id] = o.[object_id]\r\n",
                q.BuildFieldJoins(joined));
            // BuildFieldJoins appends each field it joins to the caller's list.
            Assert.Equal(new[] { "Age", "Title" }, joined);
            // Once every field is in the list, a second call adds nothing.
            Assert.Equal("", q.BuildFieldJoins(joined));
        }


        [Fact]
        public void ComparisonsFormatValuesByFieldType()
        {
            var id = Guid.NewGuid();
            var q = new DsQuery(new DataStore())
                .IsType("a,,b").And().IsReadOnly(true).And().IsDeleted(false).And().ParentIs(id).And().ParentIsNot(id)
                .And().BoolField("On").NotEqualTo(true)
                .And().DateField("When").EqualTo(new DateTimeOffset(2020, 1, 2, 3, 4, 5, TimeSpan.Zero)).And().IntField("Age").GreaterThan("x")
                .And().DecimalField("Price").LessThan(3.5m)
                .And().GuidField("Ref").EqualTo(id)
                .And().TextField("Name").Like("%a_").And().TextField("Nick").NotLike("x")
                .And().TextField("Code").EndsWith("z").And().TextField("Tag").NotEndsWith("y").And().TextField("Key").NotStartsWith("k");

            Assert.Equal("ot.[object_type] IN ('a','b') AND o.[object_is_readonly] = 1 AND o.[object_is_deleted] = 0"
                + $" AND o.[fk_object_parent_id] = '{id}' AND o.[fk_object_parent_id] <> '{id}'"
                + " AND [On__s].[bool_value] <> 1 AND [When__s].[date_value] = '2020-01-02T03:04:05.0000000+00:00'"
                + " AND [Age__s].[int_value] > 0 AND [Price__s].[decimal_value] < 3.5"
                + $" AND [Ref__s].[guid_value] = '{id}' AND [Name__s].[text_value] LIKE '%a_' AND [Nick__s].[text_value] NOT LIKE 'x'"
                + " AND [Code__s].[text_value] LIKE '%z' AND [Tag__s].[text_value] NOT LIKE '%y' AND [Key__s].[text_value] NOT LIKE 'k%'",
                q.WhereClause);
        }


        [Fact]
        public void ReadingWhereClauseKeepsItWhenMoreIsAdded()
        {
            var q = new DsQuery(new DataStore()).IntField("Age").EqualTo(3);
            var first = q.WhereClause;

            // Reading WhereClause does not reset the builder, so a later And keeps extending the
            // same text.
            q.And().IsDeleted(false);

            Assert.Equal("[Age__s].[int_value] = 3", first);
            Assert.Equal("[Age__s].[int_value] = 3 AND o.[object_is_deleted] = 0", q.WhereClause);
        }


        [Fact]
        public void FieldNamedAgainBecomesCurrentWithItsOneJoin()
        {
            var q = new DsQuery(new DataStore())
                .TextField("Name").EqualTo("a").Or().IntField("Age").EqualTo(3).Or().TextField("Name").EqualTo("b");

            Assert.Equal("[Name__s].[text_value] = 'a' OR [Age__s].[int_value] = 3 OR [Name__s].[text_value] = 'b'", q.WhereClause);
            Assert.Equal(2, q.BuildFieldJoins(new List<string>()).Split('\n', StringSplitOptions.RemoveEmptyEntries).Length);
        }


        [Fact]
        public void LongAndDoubleValuesAreNumbers()
        {
            // Long and double values are written unquoted, using invariant formatting.
            var q = new DsQuery(new DataStore()).LongField("Views").GreaterThan(100).And().DoubleField("Score").EqualTo(2.5);

            Assert.Equal("[Views__s].[long_value] > 100 AND [Score__s].[double_value] = 2.5", q.WhereClause);
        }


        [Fact]
        public void DateAndTextRangesKeepTheirValues()
        {
            var q = new DsQuery(new DataStore())
                .DateField("When").GreaterThan(new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Utc))
                .And().DateField("When").LessThan(new DateTimeOffset(2021, 1, 2, 3, 4, 5, TimeSpan.Zero))
                .And().TextField("Name").GreaterThan("m");

            Assert.Equal("[When__s].[date_value] > '2020-01-02T03:04:05.0000000+00:00'"
                + " AND [When__s].[date_value] < '2021-01-02T03:04:05.0000000+00:00' AND [Name__s].[text_value] > 'm'", q.WhereClause);
        }


        [Fact]
        public void NullParentIsTestedWithIsNull()
        {
            // A null parent is tested with IS NULL and IS NOT NULL instead of comparing to a
            // value.
            var q = new DsQuery(new DataStore()).ParentIs(null).And().ParentIsNot(null);

            Assert.Equal("o.[fk_object_parent_id] IS NULL AND o.[fk_object_parent_id] IS NOT NULL", q.WhereClause);
        }


        [Fact]
        public void RejectedFieldNameAddsNoTextOrJoin()
        {
            // A field name holding "]" and ";" is not accepted. The column text and the quoted
            // value are both left out, leaving "= NULL", and no join is recorded.
            var q = new DsQuery(new DataStore()).TextField("a]; DROP").EqualTo("x");

            Assert.Equal("= NULL", q.WhereClause);
            Assert.Equal("", q.BuildFieldJoins(new List<string>()));
        }


        [Fact]
        public void NewStartsAfresh()
        {
            var q = new DsQuery(new DataStore()).IntField("Age").EqualTo(3);
            Assert.Equal(q.WhereClause, q.WhereClause);

            // New() clears both the where text and the recorded field joins.
            q.New().IsDeleted(true);

            Assert.Equal("o.[object_is_deleted] = 1", q.WhereClause);
            Assert.Equal("", q.BuildFieldJoins(new List<string>()));
        }
    }
}
