/*
 * Data holders: ReportDataList groups ReportData records with a key, a last-login time and a coin
 * record. Each ReportData carries a form payload, a guid, retry counters, a post time, a table and
 * a key.
 */
using System;
using System.Collections.Generic;

public class ReportDataList
{
    public ReportDataList()
    {
        List = new List<ReportData>();
    }
    public List<ReportData> List { get; set; }
    public string MyKey { get; set; }
    public DateTime LastLogin { get; set; }
    public string CoinRecord { get; set; }
}

public class ReportData
{
    public ReportData()
    {
    }
    public byte[] form { get; set; }
    public string guid { get; set; }
    public int retryCount { get; set; }
    public int retryMaxCount { get; set; }
    public DateTime PostTime { get; set; }
    public string table { get; set; }
    public string key { get; set; }
}
