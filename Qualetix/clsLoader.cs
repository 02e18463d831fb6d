/*
 * Queues parameterless loading steps, each with a description, and runs one step per SingleExecute
 * call so loading can be spread over frames. Add appends to both lists, which keeps them
 * index-aligned. iExePointer marks the next step and only grows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace Qualetix
{
    public class clsLoader
    {
        public delegate void delVV();

        private List<delVV> lstExe = new List<delVV>();
        private int iExePointer = 0;
        private List<string> lstAbout = new List<string>();


        public void Add(delVV d, string about = "")
        {
            lstExe.Add(d);
            lstAbout.Add(about);
        }
        public string GetNameNextSingleExecute()
        {
            if (iExePointer < lstExe.Count)
            {
                return lstAbout[iExePointer];
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Returns the description of the step just run, or "" once all steps are done. The pointer
        /// moves only after the delegate returns, so a step that throws stays next.
        /// </summary>
        public string SingleExecute()
        {
            if (iExePointer < lstExe.Count)
            {
                string res = lstAbout[iExePointer];
                lstExe[iExePointer]();
                iExePointer++;
                return res;
            }
            else
            {
                return "";
            }
        }

        public int GetExecuteStep()
        {
            return iExePointer;
        }
        public int GetExecuteTotalSteps()
        {
            return lstExe.Count();
        }

        public float GetProgress()
        {
            // Checked first, so a loader with no steps reports 100.
            if (this.ExecutedAll()) return 100.0f;

            float xa = iExePointer;
            float ya = lstExe.Count();
            // Divides by count - 1, so the step before the last reports 100; with one step it
            // divides by 1, so the result is 0 until it has run.
            return (xa * 100.0f / Math.Max(ya - 1.0f, 1.0f));
        }

        public bool ExecutedAll()
        {
            // True for an empty loader, because both values are 0.
            return (this.iExePointer == (lstExe.Count()));
        }
    }
}
