/*
 * Three grouping levels, Group (0), SubGroup (1) and SubSubGroup (2).
 */
namespace JsonDataClass
{
    public enum GroupType
    {
        Group,
        SubGroup,
        SubSubGroup
    }
}
