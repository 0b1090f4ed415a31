/*
 * Contract for pop-up pages that raise a LocationPicked event.
 */
using System;

namespace TalvoTec.Custom.AccountTemplates.Interfaces
{
    public interface IPopupPage
    {
        public event EventHandler LocationPicked;
    }
}
