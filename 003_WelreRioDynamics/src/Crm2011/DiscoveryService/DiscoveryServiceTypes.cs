namespace WelreRio.Dynamics.Crm2011.DiscoveryService {
    
    

}
