/*
 * Lazily created plain-C# singleton that loads assets from Resources, optionally caching them by
 * path, and clones prefabs through that cache. Destroy only drops the static reference, so the
 * next Instance call starts with a new, empty cache.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 资源管理类(对资源的加载与释放进行管理)
/// </summary>
public class ResourcesMgr
{

        #region 构造函数和成员变量

        /// <summary>
        /// 缓存所有加载过的资源，例如clone预设时使用到的预设就会
        /// 在这里进行缓存，下次再需要时直接加载就行了，不需要每次
        /// 都去加载。
        /// </summary>
        Hashtable ht;

        private ResourcesMgr()
        {
            ht = new Hashtable();
        }

        private static ResourcesMgr _instance = null;

        /// <summary>
        /// 释放实例
        /// </summary>
        public void Destroy()
        {
            // The old cache goes with the old instance; assets already handed out are not unloaded
            // here.
            _instance = null;
        }
        #endregion

        #region 属性

        /// <summary>
        /// 获取ResourceLoadMgr的实例
        /// </summary>
        public static ResourcesMgr Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ResourcesMgr();
                }
                return _instance;
            }
        }
        #endregion

        #region 方法

        /// <summary>
        /// 加载资源类
        /// 方法一：如果资源已经加载，那么从ht里面直接返回相应的资源对象；
        /// 如果资源尚未加载，则从硬盘加载资源对象，并且把已经这个资源添加到ht里面，以便以后直接从ht返回。
        /// </summary>
        /// <param name="path">资源路径</param>
        /// <param name="isCatch">资源是否缓存 如果预设动态创建单利的话那么不需要缓存，
        /// 如果游戏物体的话需要缓存，然后再进行clone</param>
        /// <returns>在指定路径下的T对象</returns>
        public T LoadResource<T>(string path, bool isCatch) where T : UnityEngine.Object
        {
            //测试资源是否已经加载
            if (ht.Contains(path))
            {
                //从ht里面取指定路径的对象 
                return ht[path] as T;
            }
            // Only successful loads with isCatch are cached, so uncached or failed paths call
            // Resources.Load every time. A cached entry of another type comes back null through
            // the as cast.
            T resource = Resources.Load(path) as T;
            if (resource == null)
            {
                Debug.LogError(this.GetType() + "/GetInstance()/TResource 提取的资源找不到，请检查。 path=" + path);
            }
            else
            {
                if (isCatch)    //更新缓存，以便以后直接访问
                {
                    // The Contains check earlier in this method keeps Add from meeting a duplicate
                    // key.
                    ht.Add(path, resource);
                }
            }

            return resource;
        }

        /// <summary>
        /// 加载资源类
        /// 方法二：加载的资源是预设的话，需要获取预设之后再进行clone通常用于加载游戏物体的预设，因为预设加载之后不能放到场景里面
        /// 如果资源已经加载，那么从ht里面直接返回相应的资源对象；
        /// 如果资源尚未加载，则从硬盘加载资源对象，并且把已经这个资源添加到ht里面，以便以后直接从ht返回。
        /// </summary>
        /// <param name="path">资源路径</param>
        /// <param name="isCatch">资源是否缓存 如果预设动态创建单利的话那么不需要缓存，
        /// 如果游戏物体的话需要缓存，然后再进行clone</param>
        /// <returns>克隆的对象</returns>
        public GameObject LoadAsset( string path, bool isCatch )
        {
            // The prefab is what gets cached; each call returns a new clone, so repeated calls
            // with one path create separate objects.
            GameObject prefab = this.LoadResource<GameObject>( path, isCatch );

            GameObject go = GameObject.Instantiate( prefab ) as GameObject;
            // Logs the path so a failed clone can be traced; the null is still returned to the
            // caller.
            if ( go == null )
            {
                Debug.LogError( this.GetType() + "/LoadAsset()/克隆资源不成功，请检查。 path=" + path );
            }
            return go;
        }
        #endregion
}
