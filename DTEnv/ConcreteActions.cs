/*
 * Holds the environment's actions and turns a raise request into the ActionRaised event. Actions
 * are created through Add, which ties each one to the environment, and are found by position or by
 * id. Raising by Action forwards only its id, so handlers receive the id string rather than an
 * Action object.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace DTEnv
{
    class ConcreteActions : Actions
    {
        /// <summary>
        /// Handlers get the raised action's id string as the sender argument, with empty event
        /// args.
        /// </summary>
        public event EventHandler ActionRaised;

        private ConcreteDTE dte;
        private List<Action> actions;

        public ConcreteActions(ConcreteDTE dte)
        {
            this.dte = dte;
            actions = new List<Action>();
        }

        public DTEnvironment DTEnvironment
        {
            get { return dte;  }
        }

        public void Raise(string id)
        {
            OnActionRaised(id);
        }

        public void Raise(Action action)
        {
            Raise(action.Id);
        }

        #region Actions Members


        /// <summary>
        /// The index follows insertion order, and an index outside the list throws from
        /// List&lt;T&gt;.
        /// </summary>
        public Action this[int index]
        {
            get
            {
                return actions[index];
            }
        }

        /// <summary>
        /// The first match wins for duplicate ids, and an unknown id gives null.
        /// </summary>
        public Action this[string id]
        {
            get
            {
                foreach (Action a in actions)
                {
                    if (a.Id == id)
                        return a;
                }
                return null;
            }
        }

        /// <summary>
        /// Ids are not checked for duplicates, so a second action with an existing id is listed but
        /// the id indexer never returns it.
        /// </summary>
        public Action Add(string id, string caption, Image image)
        {
            ConcreteAction action = new ConcreteAction(dte, id, caption,image);
            actions.Add(action);
            return action;
        }

        public Action Add(string id, string caption)
        {
            ConcreteAction action = new ConcreteAction(dte, id, caption);
            actions.Add(action);
            return action;
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            return actions.GetEnumerator();
        }

        #endregion

        private void OnActionRaised(string id) 
        {
            // The null check skips raising when no handler is attached.
            if (ActionRaised!=null)
                ActionRaised(id,EventArgs.Empty);
        }

    }
}
