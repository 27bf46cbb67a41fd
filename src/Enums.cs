/*
 * Defines enums for joining conditions with AND or OR, for comparison operators and for a
 * permission level; most members carry a ResDescription attribute naming a resource key for their
 * text.
 */
using System.Dynamic;

using Vision.DataAccess.Utils;

namespace Vision.DataAccess
{
    /// <summary>
    /// AND is 0, so a default SQL_RELTYPE value is AND.
    /// </summary>
    public enum SQL_RELTYPE
    {
        [ResDescription("SQL_RELTYPE_AND_Desc")]
        AND = 0,
        [ResDescription("SQL_RELTYPE_OR_Desc")]
        OR = 1,
    }

    /// <summary>
    /// Values are explicit and contiguous from 0 to 21, so stored or cast integers keep mapping to
    /// the same operators; a new member needs a number from 22 onward.
    /// </summary>
    public enum OP_TYPE
    {
        [ResDescription("OP_TYPE_EQUAL_Desc")]
        EQUAL = 0,
        [ResDescription("OP_TYPE_NOT_EQUAL_Desc")]
        NOT_EQUAL = 1,
        [ResDescription("OP_TYPE_LESS_Desc")]
        LESS = 2,
        [ResDescription("OP_TYPE_GREATER_Desc")]
        GREATER = 3,
        [ResDescription("OP_TYPE_LESS_OR_EQUAL_Desc")]
        LESS_OR_EQUAL = 4,
        [ResDescription("OP_TYPE_GREATER_OR_EQUAL_Desc")]
        GREATER_OR_EQUAL = 5,
        [ResDescription("OP_TYPE_IN_Desc")]
        IN = 6,
        [ResDescription("OP_TYPE_NOT_IN_Desc")]
        NOT_IN = 7,
        [ResDescription("OP_TYPE_LIKE_Desc")]
        LIKE = 8,
        [ResDescription("OP_TYPE_NOT_LIKE_Desc")]
        NOT_LIKE = 9,
        [ResDescription("OP_TYPE_BV_INTERSECT_Desc")]
        BV_INTERSECT = 10,
        [ResDescription("OP_TYPE_BV_NOT_INTERSECT_Desc")]
        BV_NOT_INTERSECT = 11,
        /// <summary>
        /// The four BV_*_IN_SET operators, values 12 to 15, have no ResDescription attribute,
        /// unlike every other OP_TYPE member.
        /// </summary>
        BV_DATA_IN_SET = 12,
        BV_DATA_NOT_IN_SET = 13,
        BV_VALUE_IN_SET = 14,
        BV_VALUE_NOT_IN_SET = 15,
        [ResDescription("OP_TYPE_IN_SQL_Desc")]
        IN_SQL = 16,
        [ResDescription("OP_TYPE_NOT_IN_SQL_Desc")]
        NOT_IN_SQL = 17,
        [ResDescription("OP_TYPE_LIKE_CI_Desc")]
        LIKE_CI = 18,
        [ResDescription("OP_TYPE_NOT_LIKE_CI_Desc")]
        NOT_LIKE_CI = 19,
        [ResDescription("OP_TYPE_EXISTS_Desc")]
        EXISTS = 20,
        [ResDescription("OP_TYPE_NOT_EXISTS_Desc")]
        NOT_EXISTS = 21,
    }

    /// <summary>
    /// Members after SAFE take implicit values: EXTERNAL_ACCESS is 1 and UNSAFE is 2.
    /// </summary>
    public enum PERMISSION
    {
        SAFE = 0,
        EXTERNAL_ACCESS,
        UNSAFE,
    }
}
