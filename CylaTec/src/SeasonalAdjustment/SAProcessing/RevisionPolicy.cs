/*
 * Holds revision settings: a main and an intermediary estimation policy type, an update policy for
 * each, and a main estimation calendar. Clone goes through the copy constructor, which copies the
 * two enum values and asks the calendar and both update policies for their own clones. Property
 * setters store the given object as it is, including null.
 */
using System;


namespace CylaTec.SeasonalAdjustment.SAProcessing
{
    public class RevisionPolicy :ICloneable
    {
        /// <summary>
        /// Defaults used when a policy is built without a source.
        /// </summary>
        EstimationPolicyType m_main = EstimationPolicyType.Outliers_StochasticComponent;
        EstimationPolicyType m_intermediary = EstimationPolicyType.FreeParameters;
        EstimationCalendar m_maincalendar= new EstimationCalendar();
        UpdatePolicy m_mainupdate = new UpdatePolicy();
        UpdatePolicy m_intermediaryupdate = new UpdatePolicy();

        public RevisionPolicy()
        {
        }



        /// <summary>
        /// Copy constructor, also used by Clone.
        /// </summary>
        public RevisionPolicy(RevisionPolicy def)
        {
            m_intermediary = def.m_intermediary;
            m_main = def.m_main;
            
            // When the source holds null, the copy keeps its own freshly built default instead of
            // null. The same applies to both update policies below.
            if (def.m_maincalendar != null)
                m_maincalendar = (EstimationCalendar)def.m_maincalendar.Clone();
            if (def.m_intermediaryupdate != null)
                m_intermediaryupdate = (UpdatePolicy)def.m_intermediaryupdate.Clone();
            if (def.m_mainupdate != null)
                m_mainupdate = (UpdatePolicy)def.m_mainupdate.Clone();
        }

        public EstimationPolicyType MainPolicy
        {
            get { return m_main; }
            set { m_main = value; }    
        }

        public EstimationPolicyType IntermediaryPolicy
        {
            get { return m_intermediary; }
            set { m_intermediary = value; }
        }
 
         public UpdatePolicy MainUpdatePolicy
         {
             get { return m_mainupdate; }
             set { m_mainupdate = value; }
         }

        public UpdatePolicy IntermediaryUpdatePolicy
         {
             get { return m_intermediaryupdate; }
             set { m_intermediaryupdate = value; }
         }


        /// <summary>
        /// The setter stores the reference without copying, so the caller and this policy share the
        /// calendar until Clone is called.
        /// </summary>
        public EstimationCalendar MainEstimationCalendar
        {
            get { return m_maincalendar; }
            set { m_maincalendar = value; }
        }
        

        #region ICloneable Members
        public object Clone()
		{
            return new RevisionPolicy(this);
		}
        #endregion

    }
}
