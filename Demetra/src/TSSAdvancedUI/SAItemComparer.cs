/*
 * Orders SAItem objects by one field, either directly or through list view rows whose Tag holds
 * the item. The field and the direction are fixed at construction. The non-generic Compare unwraps
 * both rows and passes the items to the typed Compare, which works out an ascending result and
 * negates it when descending order was requested.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Collections.Generic;
using CylaTec.SeasonalAdjustment.SAProcessing;

namespace TSSAdvancedUI
{
    public class SAItemComparer : IComparer, IComparer<SAItem>
    {
		/// <summary>
		/// Defines the ordering criterion.
		/// </summary>
        public enum Criterion
        {
            Key, Name, Method, Quality, Priority
        }

        bool m_ascending;
        Criterion m_criterion;

		/// <summary>
		/// Initializes a new instance of the <see cref="SAItemComparer"/> class.
		/// </summary>
		/// <param name="criterion">The criterion.</param>
		/// <param name="ascending">if set to <c>true</c> [ascending].</param>
        public SAItemComparer(Criterion criterion, bool ascending)
        {
            m_criterion = criterion;
            m_ascending = ascending;
        }

		/// <summary>
		/// Compares the specified x.
		/// </summary>
		/// <param name="x">The x.</param>
		/// <param name="y">The y.</param>
        int IComparer.Compare(object x, object y)
        {
			// Precondition: both arguments are ListViewItem rows whose Tag holds an SAItem.
			ListViewItem itemA = x as ListViewItem;
			ListViewItem itemB = y as ListViewItem;

			SAItem processingX = itemA.Tag as SAItem;
			SAItem processingY = itemB.Tag as SAItem;

			return this.Compare(processingX, processingY);
        }
        public int Compare(SAItem x, SAItem y)
        {
            int comp = 0;

            switch (m_criterion)
            {
                case Criterion.Key:
					comp = x.Key.CompareTo(y.Key);
                    break;
				
				case Criterion.Method:
					// Compares the text form of each domain specification, so this ordering is
					// alphabetical by that string.
					string domainX = x.DomainSpecification.ToString();
					string domainY = y.DomainSpecification.ToString();
					comp = domainX.CompareTo(domainY);

                    break; 
				
				case Criterion.Quality:
					// Casting to int compares the underlying numeric values of the enum.
					comp = ((int)x.Quality).CompareTo((int)y.Quality);
					break;
				
				case Criterion.Priority:
					comp = x.Priority.CompareTo(y.Priority);
                    break;

				case Criterion.Name:
					string nameX = x.Moniker.Name;
					string nameY = y.Moniker.Name;

                    // Null names sort before any non-null name, and two nulls tie; for example,
                    // null against "A" gives -1.
                    if (nameX == null && nameY == null)
                    {
                        comp = 0;
                    }
                    else if (nameX == null)
                    {
                        comp = -1;
                    }
                    else if (nameY == null)
                    {
                        comp = 1;
                    }
                    else
                    {
                        comp = nameX.CompareTo(nameY);
                    }
                    break;
                // Gives a tie for any value outside the five declared criteria.
                default:
                    comp = 0;
                    break;
            }
            if (m_ascending)
            {
                return comp;
            }
            // Descending order flips the sign, so a result of 1 becomes -1.
            return -comp;
        }
    }
}
