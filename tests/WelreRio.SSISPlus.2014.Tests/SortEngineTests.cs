using System.Collections.Generic;
using System.Globalization;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Xunit;

namespace WelreRio.SSISPlus2014.Tests
{
    public class SortEngineTests
    {
        // The external sorter (SortPlus's engine) merges sorted buckets by the row comparer's key rules.
        [Fact]
        public void ExternalSorter_MergesBucketsByKeys_DescendingKeyAndNullsFirst()
        {
            var keys = new[]
            {
                new SortKeySpec(0, 10, DataType.DT_WSTR, false, CultureInfo.InvariantCulture, CompareOptions.IgnoreCase, false),
                new SortKeySpec(1, 0, DataType.DT_I4, true, CultureInfo.InvariantCulture, CompareOptions.None, false),
            };
            using (var sorter = new ExternalSorter<BufferRow>(new RowComparer(keys)))
            {
                sorter.BeginSorting();
                sorter.AddBucket(new SortableBucket<BufferRow>(new[] { Row("b", 1), Row("A", 1), Row(null, 5) }));
                sorter.AddBucket(new SortableBucket<BufferRow>(new[] { Row("a", 7), Row("B", 3) }));
                sorter.MarkDataEnd();

                var sorted = new List<string>();
                using (var rows = sorter.EndSorting())
                    while (rows.MoveNext())
                        sorted.Add((rows.Current[0] ?? "null").ToString() + rows.Current[1]);

                Assert.Equal(new[] { "null5", "a7", "A1", "B3", "b1" }, sorted);
            }
        }

        // A row source that fails while the sorter reads it leaves the failure to the caller, and the sort still ends.
        [Fact]
        public void ExternalSorter_EndsTheSort_WhenItsRowSourceFails()
        {
            using (var sorter = new ExternalSorter<int>((a, b) => a.CompareTo(b)) { BucketCacher = size => null })
            {
                sorter.BeginSorting();
                Assert.Throws<System.IO.IOException>(() => sorter.AddBucket(Failing()));
                Assert.True(sorter.MarkDataEnd().AsyncWaitHandle.WaitOne(5000));
            }
        }

        static IEnumerator<int> Failing()
        {
            yield return 1;
            throw new System.IO.IOException("The source is gone.");
        }

        static BufferRow Row(string name, int number) => new BufferRow(new object[] { name, number });
    }
}
