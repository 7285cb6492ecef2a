// Stand-in for the maker's server library (Daldevel.Server.*): when a privileged account's password is reset.
namespace Daldevel.Server.Managers.Pam.Enums
{
    public enum ResetPasswordScheduleMode
    {
        Never,
        ResetPasswordPeriodically
    }
}
