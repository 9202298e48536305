/*
 * Serializable pair of a resource type and the amount a store item grants.
 */
using System;

namespace Bank
{
    [Serializable]
    public class Resource
    {
        public ResourceType ResourceType;
        public int Count;
    }
}
