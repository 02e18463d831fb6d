/*
 * Chains several clsLoader queues and runs them in the order they were added. SingleExecute and
 * GetNameNextSingleExecute forward to the first loader not yet finished, so each loader completes
 * before the next one starts. getMode alternates its result on each call, so a caller can show
 * progress on one call and run a step on the next.
 */
using System.Collections.Generic;
namespace Qualetix
{
    public enum enmLoaderCollectionMode { elcm_ShowProgress, elcm_SingleExecute, elcm_Nothing }

    public class clsLoaderCollection
    {
        /// <summary>
        /// Only 0 or 1 is written here: 0 makes the next getMode return ShowProgress, and 1 makes
        /// it return SingleExecute.
        /// </summary>
        private int mode = 0;

        /// <summary>
        /// A function by toggling to get the next mode ! toggling !
        /// </summary>
        /// <returns>This and next action</returns>
        public enmLoaderCollectionMode getMode()
        {
            if (this.mode == 0)
            {
                this.mode = 1;
                return enmLoaderCollectionMode.elcm_ShowProgress;
            }
            else
            {
                if (this.mode == 1)
                {
                    this.mode = 0;
                    return enmLoaderCollectionMode.elcm_SingleExecute;
                }
            }
            return enmLoaderCollectionMode.elcm_Nothing;
        }

        private List<clsLoader> lstLoaders = new List<clsLoader>();

        public void AddLoader(clsLoader l)
        {
            // A null loader is ignored.
            if (l != null)
            {
                lstLoaders.Add(l);
            }
        }

        public string GetNameNextSingleExecute()
        {


            foreach (clsLoader l in lstLoaders)
            {
                if (!l.ExecutedAll())
                {
                    return l.GetNameNextSingleExecute();
                }
            }
            return "";
        }

        public string SingleExecute()
        {
            
            
            foreach (clsLoader l in lstLoaders)
            {
                if (!l.ExecutedAll())
                {
                    return l.SingleExecute();
                }
            }
            return "";
        }

        public float GetProgress()
        {
            float xi = 0.0f;
            float ya = 0.0f;
            foreach (clsLoader l in lstLoaders)
            {
                xi += l.GetExecuteStep();
                ya += l.GetExecuteTotalSteps();
            }
            // Counts every step equally across all loaders rather than weighting each loader.
            // Example: 2 of 4 done in one loader and 0 of 6 in another gives 2*100/10 = 20. With
            // no steps at all, the float 0/0 gives NaN.
            return xi * 100.0f / ya;
        }

        /// <summary>
        /// True when no loaders were added.
        /// </summary>
        public bool ExecutedAll()
        {
            foreach (clsLoader l in lstLoaders)
            {
                if (!l.ExecutedAll()) return false;
            }
            return true;
        }
    }
}
