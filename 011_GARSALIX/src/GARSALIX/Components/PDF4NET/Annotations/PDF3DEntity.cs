/*
 * Holds the PDFCosObject behind an entity: the public constructor creates an empty one, the
 * internal constructor wraps an existing one, and EntityObject lets internal code read or replace
 * it.
 */
using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET.Annotations
{
    public abstract class PDF3DEntity
    {
        private PDFCosObject entityObject;

        public PDF3DEntity()
        {
            this.entityObject = new PDFCosObject();
        }
        internal PDF3DEntity(PDFCosObject entityObject)
        {
            this.entityObject = entityObject;
        }
        internal PDFCosObject EntityObject
        {
            get
            {
                return this.entityObject;
            }
            set
            {
                this.entityObject = value;
            }
        }

    }
}
