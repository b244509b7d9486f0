/*
 * Serializable record, so Unity can show and save its public fields in the inspector.
 */
using UnityEngine;
using System;

namespace LuaFramework {
    [Serializable]
    public class PoolInfo {
        public string poolName;
        public GameObject prefab;
        public int poolSize;
        public bool fixedSize;
    }
}
