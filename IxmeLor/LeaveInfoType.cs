/*
 * Named kinds of leave; MultiSelDays compares their names against check results.
 */
namespace IxmeLor
{
    public enum LeaveInfoType
    {
        General,
        Sick,
        Short
    }
}
