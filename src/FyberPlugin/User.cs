/*
 * Two enums list the allowed marital status and sexual orientation values for a user.
 */
namespace FyberPlugin
{
    public enum UserMaritalStatus
    {
        single,
        relationship,
        married,
        divorced,
        engaged,
    };

    public enum UserSexualOrientation
    {
        straight,
        bisexual,
        gay,
        unknown,
    };
}
