using System.IO;

namespace SolriLia.CommonLibrary
{
    /// <summary>
    /// Hooks called by Serialization around saving and loading an object's properties.
    /// </summary>
    public interface ISerializeControl
    {
        /// <returns>false to skip saving the properties</returns>
        bool BeforeSave(Serialization serialization, BinaryWriter stream);
        void AfterSave(Serialization serialization, BinaryWriter stream);

        /// <returns>false to skip loading the properties</returns>
        bool BeforeLoad(Serialization serialization, BinaryReader stream);
        void AfterLoad(Serialization serialization, BinaryReader stream);
    }
}
