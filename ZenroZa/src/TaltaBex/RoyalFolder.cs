using System;
using System.Collections.Generic;
using System.Linq;

namespace TaltaBex
{
    public class RoyalFolder : RoyalObject
    {
        readonly List<RoyalBase> children = new List<RoyalBase>();

        public void Add(RoyalBase child, Guid beforeId, bool select, bool genealogyUnchanged)
        {
            child.Parent?.Remove(child);
            int index = children.FindIndex(c => c.ID == beforeId);
            if (index < 0)
                children.Add(child);
            else
                children.Insert(index, child);
            child.Parent = this;
        }

        public void Remove(RoyalBase child)
        {
            if (children.Remove(child))
                child.Parent = null;
        }

        protected void Clear()
        {
            foreach (RoyalBase child in children)
                child.Parent = null;
            children.Clear();
        }

        public List<RoyalBase> GetChildren(bool recursive = false, ObjectScopes scope = ObjectScopes.All)
        {
            List<RoyalBase> result = new List<RoyalBase>();
            foreach (RoyalBase child in children)
            {
                result.Add(child);
                if (recursive && child is RoyalFolder folder)
                    result.AddRange(folder.GetChildren(true, scope));
            }
            return result;
        }

        public List<T> GetRoyalObject<T>(ObjectScopes scope) where T : RoyalBase
        {
            return GetChildren(scope != ObjectScopes.ObjectAndItsChilds, scope).OfType<T>().ToList();
        }

        public string GetPath(PathTypes pathType)
        {
            List<string> names = new List<string>();
            for (RoyalBase current = this; current != null && !(current is DallaRex); current = current.Parent)
                names.Insert(0, current.Name);
            return string.Join("/", names);
        }
    }
}
