/*
 * Two form-choice enums: RegType picks a buy or registration entry with None at 0, and
 * RegisterFormType picks which form to show.
 */
using System.Reflection;

namespace ZALRELIN.UI.Main
{
    [Obfuscation]
    public enum RegType
    {
        None,
        Buy_MoreTools,
        Buy_Regform,
        Reg_ConvertToolTip
    }

    public enum RegisterFormType
    {
        RegisterForm,
        BuyForm,
        BuyFormEnd
    }
}
