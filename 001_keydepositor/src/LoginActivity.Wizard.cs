using Android.App;

namespace keydepositor
{
    public partial class LoginActivity
    {
        /// <summary>
        /// The wizard makes the administrator, then picks the work mode: key cabinet options or a
        /// box mode, which makes this a personal deposit.
        /// </summary>
        void ShowWizard()
        {
            var admin = new Activities.WizardAdmin();
            admin.mOnAdminDialogOK += (s, e) => new AlertDialog.Builder(this).SetCancelable(false).SetItems(
                new[] { GetString(Resource.String.work_mode_key_cabinet), GetString(Resource.String.work_mode_box_deposit) }, (d, a) =>
                {
                    new Dratara.Ma.Core.Preferences.SharedPreferencesHelper(this).SetBooleanPreference("PrefPersonalDeposit", a.Which == 1);
                    if (a.Which == 0)
                    {
                        new Activities.WorkModeRKDDialog().Show(FragmentManager, "tad");
                        return;
                    }
                    _customPreferences.RCC512mode = (int)RCC512mode.PoolBox;
                    ApplySettings(_customPreferences);
                    new Activities.WorkModeDepositDialog().Show(FragmentManager, "tad");
                }).Show();
            admin.Show(FragmentManager, "tad");
        }
    }
}
