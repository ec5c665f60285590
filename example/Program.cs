/*
 * Builds the database from elbenix.sql on a freshly deleted file and registers the open connection
 * under "sqlce", the key through which business object fills and saves find their connection. It
 * then drives the object through Add, rule check and Save, and reads everything back by walking
 * the rows with MoveNext.
 */
using System;
using System.IO;
using System.Data.SqlServerCe;
using ELBENIX.BOLIB;
using MicroFour.StrataFrame.Data;

namespace ELBENIX.Example
{
    /// <summary>
    /// Makes a fresh elbenix.sdf beside the program, saves two classes through the business object (the first
    /// save refused until its date is set), then loads every class and prints its five fields.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            string file = Path.Combine(folder, "elbenix.sdf");
            // File.Delete does not throw when the file is absent, so the first run works too;
            // deleting first lets the schema script run against an empty database.
            File.Delete(file);
            SqlCeConnection connection = new SqlCeConnection("Data Source=" + file);
            connection.Open();
            SqlCeCommand schema = connection.CreateCommand();
            schema.CommandText = File.ReadAllText(Path.Combine(folder, "elbenix.sql"));
            schema.ExecuteNonQuery();
            // This must happen before any Save or Fill, because those look the connection up by
            // this key.
            DataSources.Add("sqlce", connection);

            classes bo = new classes();
            bo.Add();
            bo.classnum = 101;
            bo.test = "Algebra";
            // A refused Save writes nothing and leaves the row pending and current, so setting
            // date below and saving again inserts this same row.
            if (!bo.Save())
            {
                foreach (var rule in bo.BrokenRules)
                {
                    Console.WriteLine("Refused: " + rule.Key + ": " + rule.Value);
                }
            }
            bo.date = new DateTime(2026, 9, 1);
            Console.WriteLine("Saved: " + bo.Save());
            // Add appends a second row and makes it current; the first row was accepted by its
            // save, so the next Save writes only the new row.
            bo.Add();
            bo.classnum = 102;
            bo.test = "Biology";
            bo.date = new DateTime(2026, 9, 2, 8, 30, 0);
            Console.WriteLine("Saved: " + bo.Save());

            classes all = new classes();
            all.FillAllClasses();
            // The do-while reads the current row before moving, which relies on the fill leaving
            // at least one row current; the two rows just saved ensure that here.
            do
            {
                Console.WriteLine("{0} {1} {2} {3} {4:yyyy-MM-dd HH:mm}", all.primekey, all.classnum, all.test, all.rv, all.date);
            } while (all.MoveNext());
        }
    }
}
