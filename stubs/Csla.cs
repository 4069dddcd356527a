// Stand-in for the Csla library (not served here): only the members that SIVApp and the stand-ins call.
namespace Csla.Core
{
    [Serializable]
    public abstract class BusinessBase
    {
        public bool IsNew { get; protected internal set; } = true;

        public bool IsDeleted { get; private set; }

        public int EditLevel { get; private set; }

        public void BeginEdit() => EditLevel++;

        public void ApplyEdit() => EditLevel = Math.Max(0, EditLevel - 1);

        /// <summary>Marks the object for deletion on its next save.</summary>
        public void Delete() => IsDeleted = true;
    }
}

namespace Csla
{
    [Serializable]
    public abstract class BusinessBase<T> : Core.BusinessBase where T : BusinessBase<T>
    {
        public T Clone() => (T)MemberwiseClone();
    }
}
