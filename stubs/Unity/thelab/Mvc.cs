// Stand-in for thelab.mvc (the MVC framework of src's NotificationCallback): an application finding its model, view and controller, and elements finding their application.
using System;
using UnityEngine;

namespace thelab.mvc
{
    public class Element : MonoBehaviour
    {
    }

    public class Element<T> : Element where T : BaseApplication
    {
        [NonSerialized] T m_app;

        public T app => m_app ? m_app : (m_app = GetComponentInParent<T>());
    }

    public class BaseApplication : Element
    {
    }

    public class BaseApplication<M, V, C> : BaseApplication where M : Component where V : Component where C : Component
    {
        [NonSerialized] M m_model;
        [NonSerialized] V m_view;
        [NonSerialized] C m_controller;

        public M model => m_model ? m_model : (m_model = GetComponentInChildren<M>(true));

        public V view => m_view ? m_view : (m_view = GetComponentInChildren<V>(true));

        public C controller => m_controller ? m_controller : (m_controller = GetComponentInChildren<C>(true));
    }

    public class Model<T> : Element<T> where T : BaseApplication
    {
    }

    public class View<T> : Element<T> where T : BaseApplication
    {
    }

    public class Controller<T> : Element<T> where T : BaseApplication
    {
    }
}
