/*
 * Adds ICrmAttribute to Attribute3; because ICloneable is listed again, its hiding Clone also
 * serves ICloneable calls, returning Attribute3Legacy copies with FetchName kept.
 */
using WelreRio.Dynamics.Crm3.MetadataService;
using WelreRio.SqlServer.SSIS;
using System;

namespace WelreRio.Dynamics.Crm
{
	class Attribute3Legacy : Attribute3, IAttribute, ICrmAttribute, ICloneable
	{
		public Attribute3Legacy(string entity, AttributeMetadata attr) 
			: base(entity, attr)
		{
		}

		public new object Clone()
		{
            return new Attribute3Legacy(m_entity, m_attribute){FetchName = FetchName};
		}
	}
}
