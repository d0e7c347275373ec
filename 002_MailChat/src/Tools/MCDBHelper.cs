/*
 * Declares the info keys as an enum, where key_Version has value zero and Device_Id has value one.
 */
using System.Data.SQLite;

public enum MCDBInfoKey
{
    key_Version, Device_Id
}
