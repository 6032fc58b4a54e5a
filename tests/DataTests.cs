/*
 * These tests check the game-data tables. After start, every t_ table except the ad table has rows
 * and the bean lookups answer. A loader fed with extra leading blocks skips those whose key is
 * unknown or zero and still reads the real data. RowCount finds a table by field name through
 * reflection and counts the list its getList returns.
 */
using System.Collections;
using System.IO;
using System.Linq;
using Data.Containers;
using UnityEngine;
using Xunit;

public class DataTests
{
    static int RowCount(GameDataManager tables, string container)
    {
        var table = typeof(GameDataManager).GetField(container).GetValue(tables);
        return ((ICollection)table.GetType().GetMethod("getList").Invoke(table, null)).Count;
    }

    [Fact]
    public void TheStartsLoadFillsTheTablesTheJobsRead()
    {
        TestGame.Start();
        var tables = GameDataManager.Instance;
        var empty = typeof(GameDataManager).GetFields().Where(f => f.Name.StartsWith("t_") && f.Name != "t_adContainer" && RowCount(tables, f.Name) == 0);
        Assert.Empty(empty.Select(f => f.Name));

        var beans = BeanManager.Instance;
        Assert.Equal(5, beans.GetAllCityBean().Count);
        Assert.Equal(2, beans.GetGarbageBean("Bag").weight);
        Assert.NotNull(beans.GetCityLevelBean(1, 1));
        Assert.NotNull(beans.GetCleanerBean(300));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void BlocksWithAnUnknownOrZeroKeyAreSkippedByTheirLength()
    {
        var stream = new MemoryStream();
        foreach (int key in new[] { 12345, 0 })
        {
            // Each block begins with three big-endian 4-byte values (key, 3, 1), and the 3 matches
            // the three payload bytes written after them.
            foreach (int value in new[] { key, 3, 1 }) stream.Write(new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value });
            stream.Write(new byte[] { 9, 9, 9 });
        }
        // The real data file follows the two extra blocks, and its five cities must still load.
        stream.Write(File.ReadAllBytes(Path.Combine(System.AppContext.BaseDirectory, "Resources", "Data", "data.bytes")));

        // A fresh instance is made through the non-public constructor instead of using the shared
        // Instance.
        var tables = (GameDataManager)System.Activator.CreateInstance(typeof(GameDataManager), true);
        tables.loadAll(stream.ToArray());

        Assert.Equal(5, RowCount(tables, "t_cityContainer"));
        Assert.Equal("Street1", tables.t_cityContainer.GetBean(1).cityName);
    }
}
