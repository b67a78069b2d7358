/*
 * One XML type_list: its comma-separated type attribute is parsed into WeaponType values on the
 * first ContainsInList or GetWeaponType call and cached for later calls.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlType("type_list")]
public class ItemGlobalPropertiesList
{
    [XmlAttribute("id")]
    public ItemGlobalPropertiesListType id;
    
    [XmlAttribute("type")]
    public string type;
    
    [XmlAttribute("k")]
    public float k;
   
    /// <summary>
    /// Null means not yet parsed; names that are not WeaponType members are dropped by the parser.
    /// </summary>
    private List<WeaponType> m_list = null;
    
    public bool ContainsInList(WeaponType weaponType)
    {
        if (m_list == null)
        {
            m_list = ItemStatModify.PaseToWeaponTypeList(this.type);
        }

        return m_list.Contains(weaponType);
    }
    
    public List<WeaponType> GetWeaponType()
    {
        if (m_list == null)
        {
            m_list = ItemStatModify.PaseToWeaponTypeList(this.type);
        }
        
        return m_list;
    }
}
