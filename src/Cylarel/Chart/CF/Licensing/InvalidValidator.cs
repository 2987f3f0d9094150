/*
 * Holds the details of one failed validation rule: its name, a problem source, the value found in
 * the environment and a description. A failure that threw stores the exception in place of the
 * environment value. ToString picks one of two resource format strings, depending on whether an
 * exception is stored.
 */
using Cylarel.Chart.CF;

namespace Cylarel.Chart.CF.Licensing
{
	/// <summary>
	/// Describes a validation rule that failed.
	/// </summary>
	public class InvalidValidator
	{
        /// <summary>
        /// Only the exception constructor sets ex, and ToString chooses its format by whether it is
        /// null.
        /// </summary>
        private string sRuleName;
        private ProblemSource m_eProblemSource;
        private string sValueInEnvironment;
        private string sDescription;
        private System.Exception ex;

		/// <summary>
		/// Constructor
		/// </summary>
        public InvalidValidator(string sRuleName, ProblemSource eProblemSource, string sValueInEnvironment, string sDescription)
		{
            this.sRuleName = sRuleName;
            this.m_eProblemSource = eProblemSource;
            this.sValueInEnvironment = sValueInEnvironment;
            this.sDescription = sDescription;
		}
        /// <summary>
        /// Constructor
        /// </summary>
        public InvalidValidator(string sRuleName, System.Exception ex, string sDescription)
        {
            this.sRuleName = sRuleName;
            // Exception failures always get ProblemSource.Exception and leave ValueInEnvironment
            // null.
            this.m_eProblemSource = ProblemSource.Exception;
            this.ex = ex;
            this.sDescription = sDescription;
        }

        /// <summary>
        /// Rule Name
        /// </summary>
        public string RuleName
        {
            get
            {
                return this.sRuleName;
            }
            set
            {
                this.sRuleName = value;
            }
        }

        /// <summary>
        /// Problem Source
        /// </summary>
        public ProblemSource ProblemSource
        {
            get
            {
                return this.m_eProblemSource;
            }
            set
            {
                this.m_eProblemSource = value;
            }
        }

        /// <summary>
        /// Problem Value In Environment
        /// </summary>
        public string ValueInEnvironment
        {
            get
            {
                return this.sValueInEnvironment;
            }
        }

        /// <summary>
        /// Problem Description
        /// </summary>
        public string Description
        {
            get
            {
                return this.sDescription;
            }
            set
            {
                this.sDescription = value;
            }
        }

        /// <summary>
        /// Exception
        /// </summary>
        public System.Exception Exception
        {
            get
            {
                // Null for failures built with the four-argument constructor.
                return this.ex;
            }
        }

        public override string ToString()
        {
            string s = "";
            // Without an exception, StrInvalidInfo takes the rule name, problem source,
            // environment value and description; otherwise StrExceptionInfo takes the rule name,
            // description and the exception's full text.
            if (this.ex == null)
                s = string.Format(ResourceStrings.StrInvalidInfo, this.sRuleName, this.m_eProblemSource, this.sValueInEnvironment, this.sDescription);
            else
                s = string.Format(ResourceStrings.StrExceptionInfo, this.sRuleName, this.sDescription, this.ex.ToString());

            return s;
        }
    }
}
