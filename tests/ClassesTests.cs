/*
 * Exercises the classes business object against a temporary .sdf file for each test: loading typed
 * rows, required-field rules on save, row-version concurrency, binding through property
 * descriptors, field security and binary serialization. xUnit builds a new instance for every
 * test, so the constructor seeds a fresh database and Dispose removes it. The static DataSources
 * registration under "sqlce" is overwritten by each constructor, so each test's business objects
 * reach that test's own connection.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlServerCe;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using ELBENIX.BOLIB;
using MicroFour.StrataFrame.Data;
using Xunit;

namespace ELBENIX.BOLIB.Tests
{
    public class ClassesTests : IDisposable
    {
        /// <summary>
        /// A new Guid per instance gives every test its own file in the temp folder, so no test
        /// sees another test's rows.
        /// </summary>
        private readonly string _File = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".sdf");
        private readonly SqlCeConnection _Connection;

        /// <summary>
        /// Each test gets a fresh database from elbenix.sql, registered under "sqlce", with two classes.
        /// </summary>
        public ClassesTests()
        {
            _Connection = new SqlCeConnection("Data Source=" + _File);
            _Connection.Open();
            Execute(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "elbenix.sql")));
            // Both rows start at rv 1; the assertions expect them to receive primary keys 1 and 2
            // in this order.
            Execute("INSERT INTO classes (classnum, test, rv, date) VALUES (@classnum, @test, 1, @date)",
                101, "Algebra", new DateTime(2026, 9, 1, 8, 30, 0));
            Execute("INSERT INTO classes (classnum, test, rv, date) VALUES (@classnum, @test, 1, @date)",
                102, "Biology", new DateTime(2026, 9, 2));
            // Registering after seeding replaces whatever connection an earlier test left under
            // the same key.
            DataSources.Add("sqlce", _Connection);
        }

        public void Dispose()
        {
            _Connection.Dispose();
            File.Delete(_File);
        }

        private object Execute(string sql, params object[] values)
        {
            SqlCeCommand command = _Connection.CreateCommand();
            command.CommandText = sql;
            // Values bind by position to these names, so callers pass at most three, in this
            // order; for example 101, "Algebra" and a date become @classnum, @test and @date.
            string[] names = { "@classnum", "@test", "@date" };
            for (int i = 0; i < values.Length; i++)
            {
                command.Parameters.AddWithValue(names[i], values[i]);
            }
            // ExecuteScalar returns the first column of the first row, which is how the COUNT(*)
            // query below yields its value (compared there as a long); for the INSERTs the result
            // is not used.
            return command.ExecuteScalar();
        }

        private static classes Loaded()
        {
            classes bo = new classes();
            bo.FillAllClasses();
            return bo;
        }

        [Fact]
        public void FillAllClasses_LoadsEveryRowWithItsTypedFields()
        {
            classes bo = Loaded();

            Assert.Equal(2, bo.Count);
            Assert.Equal(new object[] { 1, 101, "Algebra", 1, new DateTime(2026, 9, 1, 8, 30, 0) },
                new object[] { bo.primekey, bo.classnum, bo.test, bo.rv, bo.date });
            Assert.True(bo.MoveNext());
            Assert.Equal(new object[] { 2, 102, "Biology", 1, new DateTime(2026, 9, 2) },
                new object[] { bo.primekey, bo.classnum, bo.test, bo.rv, bo.date });
            Assert.False(bo.MoveNext());
        }

        [Fact]
        public void Save_RefusesMissingClassnumAndDate_ThenInsertsNumberedRows()
        {
            // The first row lacks only test and the second lacks classnum and date, and the
            // assertions expect only the second row's gaps to be reported.
            classes bo = new classes();
            bo.Add();
            bo.classnum = 103;
            bo.date = new DateTime(2026, 9, 3);
            bo.Add();
            bo.test = "Chemistry";

            Assert.False(bo.Save());
            // Broken rules are keyed by field name, so a field missing on several rows would
            // appear only once.
            Assert.Equal(new[] { "classnum", "date" }, bo.BrokenRules.Keys);
            // The refused Save wrote nothing, so only the two seeded rows exist.
            Assert.Equal(2L, Execute("SELECT COUNT(*) FROM classes"));

            // Save restores the current index after checking, so these assignments complete the
            // second added row.
            bo.classnum = 104;
            bo.date = new DateTime(2026, 9, 4);
            Assert.True(bo.Save());
            // The first added row (103) is inserted first and gets key 3, so this row gets 4; rv
            // is 1 from the insert.
            Assert.Equal(4, bo.primekey);
            Assert.Equal(1, bo.rv);

            classes fresh = Loaded();
            Assert.Equal(4, fresh.Count);
            // The empty loop just advances to the last row, the one inserted last.
            while (fresh.MoveNext())
            {
            }
            Assert.Equal(new object[] { 4, 104, "Chemistry", 1, new DateTime(2026, 9, 4) },
                new object[] { fresh.primekey, fresh.classnum, fresh.test, fresh.rv, fresh.date });
        }

        [Fact]
        public void Save_OfAStaleCopy_ThrowsAndKeepsTheFirstEdit()
        {
            classes first = Loaded();
            classes second = Loaded();

            // Both copies were loaded at rv 1; this update matches on rv 1 and raises it to 2.
            first.test = "Algebra II";
            Assert.True(first.Save());
            Assert.Equal(2, first.rv);

            second.test = "Geometry";
            // The stale copy still sends rv 1, its update matches no row and it throws; its rv is
            // put back to 1 rather than left at 2.
            Assert.Throws<DBConcurrencyException>(() => second.Save());
            Assert.Equal(1, second.rv);

            classes fresh = Loaded();
            Assert.Equal("Algebra II", fresh.test);
            Assert.Equal(2, fresh.rv);
        }

        [Fact]
        public void PropertyDescriptors_BindTheFieldsByName()
        {
            classes bo = Loaded();
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(bo);

            // The string "42" is given on purpose: the test expects the descriptor to convert it
            // to the int field.
            properties["classnum"].SetValue(bo, "42");

            Assert.Equal(42, bo.classnum);
            Assert.Equal("Algebra", properties["test"].GetValue(bo));
            Assert.Equal(typeof(DateTime), properties["date"].PropertyType);
        }

        [Fact]
        public void CheckFieldSecurity_DecidesTheFieldsPermission()
        {
            classes bo = Loaded();
            // Every field starts out granted; the handler denies only test, so classnum stays
            // granted.
            bo.CheckFieldSecurity += (sender, e) =>
            {
                if (e.Field == classes.classesFieldNames.test)
                {
                    e.Permission.Granted = false;
                }
            };

            Assert.False(bo.GetFieldPermission("test").Granted);
            Assert.True(bo.GetFieldPermission("classnum").Granted);
        }

        [Fact]
        public void Serialization_RestoresRowsCurrentRowAndRules()
        {
            classes bo = Loaded();
            // The current row index travels with the table, so the copy's current row is the
            // second one, Biology.
            bo.MoveNext();
            MemoryStream stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, bo);
            stream.Position = 0;

            classes copy = (classes)new BinaryFormatter().Deserialize(stream);

            Assert.Equal(2, copy.Count);
            Assert.Equal("Biology", copy.test);
            // The loaded rows are unchanged and are not checked; only the added row is, and with
            // its date set, classnum is the one required field left empty.
            copy.Add();
            copy.date = new DateTime(2026, 9, 4);
            Assert.False(copy.Save());
            Assert.Equal(new[] { "classnum" }, copy.BrokenRules.Keys);
        }
    }
}
