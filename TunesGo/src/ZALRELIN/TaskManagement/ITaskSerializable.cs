/*
 * Task persistence contract: read from and write to a given XML element, each reporting success as
 * a bool.
 */
using System.Xml;

namespace ZALRELIN.TaskManagement
{
    public interface ITaskSerializable
    {
        bool Load(XmlElement node);//读取元素

        bool Save(XmlElement node);//保存元素
    }
}
