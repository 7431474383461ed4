/*
 * Lists the album edit kinds, valued 0 (updatemeta) through 4 (updatecover); ToString yields these
 * exact lowercase names.
 */
namespace Com.Zenvalor.Phoebe.ServerAPI
{
    public enum EditType { updatemeta, updatename, updatedesc, updateauth, updatecover };
}
