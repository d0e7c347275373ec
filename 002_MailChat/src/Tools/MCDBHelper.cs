using System.Data.SQLite;
using Tools.JSon;

public enum MCDBInfoKey
{
    key_Version, Device_Id
}
