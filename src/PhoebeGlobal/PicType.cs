namespace Com.Zenvalor.Phoebe.PhoebeGlobal
{
    /// <summary>
    /// Public picture types; ServerAPILib.PicTypeToTypeCode gives each one's folder code.
    /// </summary>
    public enum PicType { Character, View, City, Humanities, SelfPhoto, Children, Cate, DaWu, LOMO, Pet, Animal, Insect, Plant };
}
