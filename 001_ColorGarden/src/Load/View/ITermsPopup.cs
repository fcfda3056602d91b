/*
 * Terms popup that raises OnApproved and can be shown or hidden.
 */
using System;

namespace ColorGarden.Load.View
{
    public interface ITermsPopup
    {
        event Action OnApproved;
        void SetActive(bool value);
    }
}
