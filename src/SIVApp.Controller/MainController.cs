/*
 * Relays dialog outcomes and loading notifications from the Web layer to subscribers. Callers
 * invoke the public On methods, which raise the matching event if anyone has subscribed and
 * otherwise do nothing.
 */
using System;
using OtimizaCoreWebController;

namespace SIVApp.Controller
{
    /// <summary>
    /// Controla os eventos da classe "Main" da camada Web.
    /// Esta classe não poderá possuir membros com recurso de interface com o usuário (UI).
    /// </summary>
    [Serializable()]
    public class MainController : WebControllerBase<MainController>
    {
        public class ConfirmacaoEventArgs : EventArgs
        {
            DialogResultEnun _dialogResult;

            public DialogResultEnun DialogResult
            {
                get { return _dialogResult; }
            }
            public ConfirmacaoEventArgs(DialogResultEnun dialogResult)
            {
                _dialogResult = dialogResult;
            }
        }
        /// <summary>
        /// ND is the enum's default value, so an unset result reads as no choice made.
        /// </summary>
        public enum DialogResultEnun
        {
            ND, Sim, Nao
        }
        public delegate void ConfirmacaoEventHandler(object sender, ConfirmacaoEventArgs e);
        public event ConfirmacaoEventHandler MensagemConfirmacaoAfterClose;
        public delegate void CarregandoEventHandler(object sender, EventArgs e);
        public event CarregandoEventHandler MensagemCarregandoAfterOpen;

        /// <summary>
        /// Reports the controller as initialized without doing any setup work.
        /// </summary>
        protected override void Initialize(InitializeEventArgs e)
        {
            e.Initialized = true;
        }

        /// <summary>
        /// Passes the original sender and arguments through unchanged, so handlers see the
        /// confirmation's source and not this controller.
        /// </summary>
        public virtual void MensagemConfirmacaoOnAfterClose(object sender, ConfirmacaoEventArgs e)
        {
            if (MensagemConfirmacaoAfterClose != null)
                this.MensagemConfirmacaoAfterClose(sender, e);
        }

        public virtual void MensagemCarregandoOnAfterOpen(object sender, EventArgs e)
        {
            if (MensagemCarregandoAfterOpen != null)
                this.MensagemCarregandoAfterOpen(sender, e);
        }
    }
}
