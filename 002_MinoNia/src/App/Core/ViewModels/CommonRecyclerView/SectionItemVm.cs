/*
 * A text row for a list that also carries the Id of the section it names.
 */
using System;

namespace MinoNia.App.Core.ViewModels.CommonRecyclerView
{
    public class SectionItemVm : TextItemVm
    {
        public Guid SectionId { get; }

        public SectionItemVm(string sectionName, Guid id) : base(sectionName)
        {
            SectionId = id;
        }
    }
}
