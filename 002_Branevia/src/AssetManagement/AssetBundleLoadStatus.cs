/*
 * Tracks one asset bundle request: its lowercase name, version and queue priority, plus the WWW
 * download once one begins. Instances compare by priority alone, so in the loader's min-heap a
 * smaller number comes out first. A priority change makes a copy instead of changing the queued
 * object.
 */
using System;
using UnityEngine;

using strange.extensions.signal.impl;

namespace Branevia.AssetManagement
{

    public class AssetBundleLoadStatus : IComparable<AssetBundleLoadStatus>
    {
        public AssetBundleLoadStatus(string p_bundleName, int p_bundleVersion, int p_priority)
        {
            BundleName = p_bundleName;
            BundleVersion = p_bundleVersion;
            Priority = p_priority;
            Request = null;
        }


        public string BundleName { get; private set; }
        public int BundleVersion { get; private set; }
        internal int Priority { get; private set; }
        internal WWW Request { get; set; }

        public AssetBundle Bundle
        {
            get
            {
                // While the request is unfinished this returns null rather than a partly loaded
                // bundle.
                if (!IsReady)
                {
                    return null;
                }

                return Request.assetBundle;
            }
        }

        public bool DownloadStarted { get { return Request != null; } }
        public float Progress { get { return Request.progress; } }
        public bool IsReady { get { return Request.isDone; } }
        public string Error { get { return Request.error; } }

        public Signal<AssetBundleLoadStatus> OnBundleReady = new Signal<AssetBundleLoadStatus>();

        public AssetBundleLoadStatus GetWithNewPriority(int p_newPriority)
        {
            // The copy keeps the name, version and Request, but gets a fresh OnBundleReady from
            // the field initializer, so the caller has to carry the listeners over.
            return new AssetBundleLoadStatus(this.BundleName, this.BundleVersion, p_newPriority)
                    {
                        Request = this.Request
                    };
        }

        public int CompareTo(AssetBundleLoadStatus p_other)
        {
            return Priority.CompareTo(p_other.Priority);
        }
    }
}
